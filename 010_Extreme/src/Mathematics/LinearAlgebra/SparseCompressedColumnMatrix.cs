using Extreme.Collections;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.Algorithms.LinearAlgebra;
using Extreme.Mathematics.Algorithms.LinearAlgebra.CoreImplementations;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents matrices in compressed column format. The names of the
    /// members follow netlib: http://www.netlib.org/linalg/html_templates/node92.html.
    /// </summary>
    [Serializable]
    public sealed class SparseCompressedColumnMatrix : SparseMatrix, IResizableMatrix, ISerializable
    {
        /// <summary>
        /// Storage invariant: column j occupies the slots from pointerB[j] up to, but not
        /// including, pointerE[j] in values and rows. The rows within a column are kept in
        /// ascending order. The slots from pointerE[j] to pointerB[j + 1] are free space for column
        /// j to grow into. pointerB[ColumnCount] marks the end of the storage, so the last column's
        /// gap runs to the array end.
        /// </summary>
        private double[] values;
        private int[] rows;
        private int[] pointerB;
        private int[] pointerE;
        private int lastColumn;
        private bool[] marked;

        // Private local (per-thread) copies of the arrays in the Reach method. They are not serialized.
        private ThreadLocal<int[]> localReach = new ThreadLocal<int[]>();

        // Private local (per-thread) copies of the arrays in the reachTuple method. They are not serialized.
        private ThreadLocal<Tuple<int[], int[], bool[]>> reachTuple = new ThreadLocal<Tuple<int[], int[], bool[]>>();

        /// <summary>
        /// Initializes a new empty <see cref="SparseCompressedColumnMatrix"/> instance.
        /// </summary>
        /// <remarks>
        /// <note type="caution">Do not use this constructor directly. Use the corresponding <see cref="Matrix.CreateSparse"/> methods instead.</note>
        /// </remarks>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        [Obsolete("Use the corresponding Matrix.CreateSparse() method instead.")]
        public SparseCompressedColumnMatrix(int rowCount, int columnCount)
            : this(rowCount, columnCount, Math.Min(rowCount, columnCount))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SparseCompressedColumnMatrix"/> class with a given number of rows and columns.
        /// </summary>
        /// <remarks>
        /// <note type="caution">Do not use this constructor directly. Use the corresponding <see cref="Matrix.CreateSparse"/> methods instead.</note>
        /// </remarks>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="nonzeroCount">The number of nonzero components that will the matrix will hold.</param>
        [Obsolete("Use the corresponding Matrix.CreateSparse() method instead.")]
        public SparseCompressedColumnMatrix(int rowCount, int columnCount,
            int nonzeroCount)
            : base(rowCount, columnCount, MatrixStructure.General, 
            MatrixTriangle.Both, MatrixDiagonal.NonUnitDiagonal)
        {
            // A negative capacity would fail later as an array size, so it is rejected here with
            // the parameter name.
            if (nonzeroCount < 0)
            {
                throw new ArgumentOutOfRangeException("nonzeroCount");
            }

            SetCapacity(nonzeroCount);
        }

        internal SparseCompressedColumnMatrix(int rowCount, int columnCount,
            MatrixStructure matrixType, MatrixTriangle matrixTriangle,
            MatrixDiagonal diag, int[] columnCounts)
            : base(rowCount, columnCount, matrixType, matrixTriangle, diag)
        {
            if (columnCounts == null)
            {
                throw new ArgumentNullException("columnCounts");
            }

            if (columnCounts.Length != columnCount)
            {
                throw new ArgumentException();
            }

            // Columns are laid out back to back with no gaps, and each range is already full:
            // pointerE equals the next column's start. For example, counts {2, 0, 3} give pointerB
            // {0, 2, 2, 5} and pointerE {2, 2, 5}. values and rows are allocated but not yet
            // filled.
            this.pointerB = new int[ColumnCount + 1];
            this.pointerE = new int[ColumnCount];
            int nzc = 0;
            for (int i = 0; i < ColumnCount; i++)
            {
                nzc += columnCounts[i];
                this.pointerB[i + 1] = pointerE[i] = nzc;
            }

            this.values = new double[nzc];
            this.rows = new int[nzc];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SparseCompressedColumnMatrix"/> class
        /// with a specified number of rows and columns and the density of nonzero components.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="fillFactor">The density of nonzero components.</param>
        [Obsolete("Use the corresponding Matrix.CreateSparse() method instead.")]
        public SparseCompressedColumnMatrix(int rowCount, int columnCount,
            double fillFactor)
            : base(rowCount, columnCount, MatrixStructure.General,
            MatrixTriangle.Both, MatrixDiagonal.NonUnitDiagonal)
        {
            // The fill factor is the fraction of elements expected to be nonzero. It must be in
            // (0, 1].
            if (fillFactor <= 0 || fillFactor > 1)
            {
                throw new ArgumentOutOfRangeException("fillFactor");
            }

            SetCapacity(fillFactor);
        }

        internal SparseCompressedColumnMatrix(int rowCount, int columnCount,
            MatrixStructure matrixType, MatrixTriangle matrixTriangle,
            MatrixDiagonal diag)
            : base(rowCount, columnCount, matrixType, matrixTriangle, diag)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SparseCompressedColumnMatrix class with a given number of rows and columns.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="columnIndexes">The column indexes for the stored nonzero components.</param>
        /// <param name="rowIndexes">The row indexes for the stored nonzero components.</param>
        /// <param name="values">The architecture-addressable array containing the nonzero values.</param>
        /// <remarks>
        /// <note type="caution">Do not use this constructor directly. Use the corresponding <see cref="Matrix.CreateSparse"/> methods instead.</note>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException"><paramref name="rowIndexes"/> or
        /// <paramref name="columnIndexes"/> or <paramref name="values"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="values"/> and 
        /// <paramref name="columnIndexes"/> don't have the same length.</exception>
        [Obsolete("Use the corresponding Matrix.CreateSparse() method instead.")]
        public SparseCompressedColumnMatrix(int rowCount, int columnCount,
            int[] rowIndexes, int[] columnIndexes, double[] values)
            : this(rowCount, columnCount, Vector.SafeLength(rowIndexes))
        {
            // The base constructor call already used rowIndexes through Vector.SafeLength. The
            // null checks follow so that the exception names the right parameter.
            if (rowIndexes == null)
            {
                throw new ArgumentNullException("rowIndexes");
            }

            if (columnIndexes == null)
            {
                throw new ArgumentNullException("columnIndexes");
            }

            if (values == null)
            {
                throw new ArgumentNullException("values");
            }

            if (values.Length != rowIndexes.Length)
            {
                ThrowHelper.ThrowVectorLengthsMustBeEqual("values", "rowIndexes");
            }

            if (values.Length != columnIndexes.Length)
            {
                ThrowHelper.ThrowVectorLengthsMustBeEqual("values", "columnIndexes");
            }

            InsertEntries(values, rowIndexes, columnIndexes);
        }

        internal SparseCompressedColumnMatrix(int rowCount, int columnCount,
            SparsityPattern compColStorage, MatrixStructure structureType,
            MatrixTriangle matrixTriangle, MatrixDiagonal diagonalMode)
            : base(rowCount, columnCount, structureType, matrixTriangle, diagonalMode)
        {
            // The pattern's arrays are shared rather than copied. values is allocated to match the
            // pattern and starts as all zeros.
            this.pointerB = compColStorage.ColumnPointers;
            this.pointerE = compColStorage.FirstFreeEntry;
            this.rows = compColStorage.EntryRows;
            this.values = new double[compColStorage.EntryRows.Length];

            this.nonzeroCount = compColStorage.GetEntryCount(columnCount);
        }

        #region ISerializable Members

        /// <summary>
        /// Initializes a new instance of the <see cref="SparseCompressedColumnMatrix"/> class
        /// from serialized data.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        private SparseCompressedColumnMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            this.values = (double[])info.GetValue("values", typeof(double[]));
            this.pointerB = (int[])info.GetValue("pointerB", typeof(int[]));
            this.pointerE = (int[])info.GetValue("pointerE", typeof(int[]));
            this.rows = (int[])info.GetValue("rowIndexes", typeof(int[]));

            // The nonzero count is not part of the serialized data, so it is rebuilt from the
            // column ranges.
            for (int i = 0; i < ColumnCount; i++)
            {
                IncrementNonzeroCount(pointerE[i] - pointerB[i]);
            }
        }
        #endregion

        /// <summary>
        /// The returned pattern wraps the live arrays, so later insertions in this matrix can
        /// invalidate it.
        /// </summary>
        internal SparsityPattern SparsityPattern
        {
            get
            {
                return new SparsityPattern(this.pointerB, this.pointerE, this.rows);
            }
        }

        /// <summary>
        /// Searches only the stored range of the column and depends on its rows being ascending. On
        /// a miss, callers use valueIndex as the position where the row would be inserted: see
        /// SparseSetValue, DeleteRows and InsertRow.
        /// </summary>
        private bool TryGetValueIndex(int row, int column, out int valueIndex)
        {
            return this.rows.TryFindArrayPosition(
                this.pointerB[column], this.pointerE[column] - this.pointerB[column],
                row, out valueIndex);
        }

        /// <summary>
        /// Reserves the specified capacity.
        /// </summary>
        /// <param name="capacity">The capacity.</param>
        /// <remarks>
        /// You can use this method to prevent or postpone memory
        /// allocations for new entries.</remarks>
        public void Reserve(int capacity)
        {
            // Growth is at least about one and a half times the current size, so repeated single
            // insertions do not copy the arrays each time. For example, a length of 10 grows to
            // Math.Max(18, capacity).
            if (capacity <= this.values.Length)
            {
                return;
            }

            capacity = Math.Max(3 * (1 + this.values.Length / 2), capacity);

            double[] newValues = new double[capacity];
            Array.Copy(values, newValues, this.values.Length);
            this.values = newValues;

            int[] newRows = new int[capacity];
            Array.Copy(this.rows, newRows, this.rows.Length);
            this.rows = newRows;

            // All new space is given to the last column as its gap. InsertElement shifts it to
            // where it is needed.
            this.pointerB[ColumnCount] = capacity;
        }

        /// <summary>
        /// Inserts a value at position firstFree inside the column. The position must keep the
        /// column's rows ascending, so callers pass the index that TryGetValueIndex reports on a
        /// miss, or pointerE[column] to append. A zero value is never stored. When the column has
        /// no gap, this borrows half of the nearest gap after it, or failing that before it, by
        /// shifting the columns in between.
        /// </summary>
        private void InsertElement(double value, int row, int column, int firstFree)
        {
            if (value == 0)
            {
                return;
            }

            // Subtract the ColumnPointers offset
            firstFree -= this.pointerB[column];

            // Mark the maximum array length
            int max = this.pointerE[column];

            // Need to reserve space?
            Reserve(this.NonzeroCount + 1);

            // Find out how much free space is at our destination
            int c = column;
            // Walk forward while each column has no gap. If the current column already has room, c
            // stays equal to column and nothing is moved.
            while (c < ColumnCount && this.pointerB[c + 1] == this.pointerE[c])
            {
                c++;
            }

            // Is there free space?
            if (c != column)
            {
                if (c < ColumnCount)
                {
                    // It's behind us
                    // Calculate and check the offset
                    int offset = (1 + this.pointerB[c + 1] - this.pointerE[c]) / 2;
                    // Never shift by more than the column can still hold, because a column has at
                    // most RowCount entries.
                    offset = Math.Min(RowCount - (max - this.pointerB[column]), offset);

                    // Move the arrays. 
                    int a = this.pointerB[column + 1];
                    int length = this.pointerE[c] - a;
                    if (length > 0)
                    {
                        // Move every entry from the start of the next column to the end of column
                        // c up by offset. This widens the gap of the current column. Array.Copy
                        // handles the overlapping ranges.
                        Array.Copy(this.values, a, values, a + offset, length);
                        Array.Copy(this.rows, a, rows, a + offset, length);
                    }

                    // Correct the ColumnPointers
                    for (int i = column + 1; i <= c; i++)
                    {
                        this.pointerB[i] += offset;
                        this.pointerE[i] += offset;
                    }
                }
                else
                {
                    // It's before us
                    // Look for the last free space
                    int d = column;
                    // No gap exists after the column, so search backwards for the nearest column d
                    // - 1 whose gap is not empty.
                    while (d > 0 && this.pointerB[d] == this.pointerE[d - 1])
                    {
                        d--;
                    }

                    if (d > 0)
                    {
                        // Set the offset and check it
                        int offset = (1 + this.pointerB[d] - this.pointerE[d - 1]) / 2;
                        offset = Math.Min(RowCount - (max - this.pointerB[column]), offset);

                        // Move part of the data
                        int a = this.pointerB[d];
                        int length = this.pointerE[column] - a;
                        // Move columns d through column down into the gap of column d - 1. max
                        // must follow, because the end of this column moved too.
                        Array.Copy(values, a, values, a - offset, length);
                        Array.Copy(rows, a, rows, a - offset, length);

                        // Change the offsets
                        for (int i = d; i <= column; i++)
                        {
                            this.pointerB[i] -= offset;
                            this.pointerE[i] -= offset;
                        }

                        max -= offset;
                    }
                    else
                    {
                        // Reserve guarantees at least one free slot in the storage, so a gap must
                        // exist on one side or the other.
                        ThrowHelper.ThrowInternalError(
                            "Internal error. Unable to locate free space even though it must exist.");
                    }
                }
            }

            // Change the firstFree, because we may have moved it.
            firstFree += this.pointerB[column];

            // Move data further back (if there is some).            
            if (max > firstFree)
            {
                int l = max - firstFree;
                Array.Copy(values, firstFree, values, firstFree + 1, l);
                Array.Copy(this.rows, firstFree, this.rows, firstFree + 1, l);
            }

            // Write our data at the free space.
            this.values[firstFree] = value;
            this.rows[firstFree] = row;

            // Increment the NonzeroCount
            IncrementNonzeroCount(1);

            // Recalculate the free pointer.
            pointerE[column]++;
        }

        /// <summary>
        /// Removes the entry at valueIndex by closing the hole. The freed slot joins the column's
        /// gap, so the storage size does not change.
        /// </summary>
        private void RemoveElement(int column, int valueIndex)
        {
            // Do the recalculation of the first free offset
            pointerE[column]--;

            // Calculate the number of elements that must be moved back.
            int l = pointerE[column] - valueIndex;

            // Move the data back.
            Array.Copy(values, valueIndex + 1, values, valueIndex, l);
            Array.Copy(rows, valueIndex + 1, rows, valueIndex, l);

            // Decrement the non-zero count
            IncrementNonzeroCount(-1);
        }

        /// <summary>
        /// Allocates the storage of the matrix and spreads the columns evenly over it.
        /// </summary>
        /// <param name="capacity">The number of nonzero components to reserve storage for.</param>
        private void AllocateStorage(int capacity)
        {
            values = new double[capacity];
            rows = new int[capacity];

            // Ensure the pointerB is allocated.
            pointerB = new int[ColumnCount + 1];
            pointerE = new int[ColumnCount];

            // Columns start evenly spaced with empty ranges, which leaves every column an equal
            // gap. For example, a capacity of 10 over 4 columns gives starts 0, 2, 5 and 7.
            double spacing = capacity * (1.0 / ColumnCount);
            for (int i = 0; i < ColumnCount; i++)
            {
                pointerB[i] = pointerE[i] = (int)(i * spacing);
            }

            this.pointerB[ColumnCount] = capacity;
        }

        /// <summary>
        /// Sets the storage capacity from a fill factor.
        /// </summary>
        /// <param name="fillFactor">The fill factor.</param>
        internal void SetCapacity(double fillFactor)
        {
            SetCapacity(Math.Min(1, (int)(ColumnCount * (RowCount * fillFactor))));
        }

        /// <summary>
        /// Sets the initial storage capacity of the matrix, limited to the number of elements.
        /// </summary>
        /// <param name="capacity">The number of nonzero components to reserve storage for.</param>
        internal void SetCapacity(int capacity)
        {
            // The product is computed in long, because RowCount * ColumnCount can overflow int for
            // large sparse matrices. The cap then fits back into int, since it is below capacity.
            long max = (long)RowCount * ColumnCount;
            if (max < capacity)
            {
                capacity = (int)max;
            }

            AllocateStorage(capacity);
        }

        internal SortableArray2D<double> ToSortableArray()
        {
            return new SortableArray2D<double>(
                new SparsityPattern(this.pointerB, this.pointerE, this.rows),
                this.values);
        }

        internal int[] GetRowCounts()
        {
            int[] rowCounts = new int[RowCount];
            for (int i = 0; i < ColumnCount; i++)
            {
                int colStart = this.pointerB[i];
                int colEnd = this.pointerE[i];
                for (int j = colStart; j < colEnd; j++)
                {
                    rowCounts[this.rows[j]]++;
                }
            }

            return rowCounts;
        }

        /// <summary>
        /// Creates a <see cref="SparseCompressedColumnMatrix"/> from a matrix.
        /// </summary>
        /// <param name="matrix">The matrix to convert.</param>
        /// <returns>A copy of <paramref name="matrix"/> in compressed column format.</returns>
        public static SparseCompressedColumnMatrix FromMatrix(Matrix matrix)
        {
            if (matrix is SparseCompressedColumnMatrix)
            {
                // A matrix already in this format is cloned as it is. Any other matrix is rebuilt
                // entry by entry, appending each value at the end of its column.
                return (SparseCompressedColumnMatrix)matrix.Clone();
            }
            else
            {
                SparseCompressedColumnMatrix result =
                    Matrix.CreateSparse(matrix.RowCount, matrix.ColumnCount, 20);
                foreach (RowColumnValueTriplet component in matrix.NonzeroComponents)
                {
                    // Appending at pointerE keeps rows ascending only if the source enumerates
                    // each column's entries in increasing row order.
                    result.InsertElement(component.Value, component.Row,
                        component.Column, result.pointerE[component.Column]);
                }

                return result;
            }
        }

        /// <summary>
        /// Creates a new sparse matrix with symmetric structure.
        /// </summary>
        /// <param name="order">The matrix order.</param>
        /// <param name="capacity">The matrix capacity.</param>
        /// <returns>A new <see cref="SparseCompressedColumnMatrix"/> object.</returns>
        internal static SparseCompressedColumnMatrix CreateSymmetric(int order, int capacity)
        {
            SparseCompressedColumnMatrix result = Matrix.CreateSparse(order, order, capacity);
            result.Structure = MatrixStructure.Symmetric;
            return result;
        }

        /// <summary>
        /// Creates an identity <see cref="SparseCompressedColumnMatrix"/> matrix.
        /// </summary>
        /// <param name="dimension">The dimension of the matrix.</param>
        public static SparseCompressedColumnMatrix CreateIdentity(int dimension)
        {
            // The identity is written straight into storage: column i holds a single entry at row
            // i. The storage ends exactly at dimension, so no column has a gap.
            SparseCompressedColumnMatrix result = Matrix.CreateSparse(dimension, dimension, dimension);
            result.nonzeroCount = dimension;
            for (int i = 0; i < dimension; i++)
            {
                result.pointerB[i] = i;
                result.pointerE[i] = i + 1;
                result.rows[i] = i;
                result.values[i] = 1;
            }

            result.pointerB[dimension] = dimension;
            return result;
        }

        #region Matrix Members

        /// <summary>
        /// Gets a value indicating whether the matrix is upper triangular.
        /// </summary>
        /// <value><c>true</c> if the matrix is upper triangular; <c>false</c>, otherwise.</value>
        /// <remarks>This method returns <c>true</c> even if the <see cref="Structure"/>
        /// property has the default <see cref="MatrixStructure.General"/> value. If
        /// the matrix is upper triangular, but the <see cref="Structure"/> property is set to
        /// <see cref="MatrixStructure.General"/>, this method will iterate over
        /// all elements to determine the result.</remarks>
        public override bool IsUpperTriangular
        {
            get
            {
                if (this.Structure == MatrixStructure.UpperTriangular)
                {
                    return true;
                }

                for (int column = 0; column < ColumnCount; column++)
                {
                    int start = this.pointerB[column];
                    int end = this.pointerE[column];

                    // Scanning from the end finds the largest rows first, because rows are
                    // ascending. Explicitly stored zeros are ignored.
                    for (int j = end; --j >= start; )
                    {
                        if (this.rows[j] > column && values[j] != 0)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is lower triangular.
        /// </summary>
        /// <value><c>true</c> if the matrix is lower triangular; <c>false</c>, otherwise.</value>
        /// <remarks>This method returns <c>true</c> even if the <see cref="Structure"/>
        /// property has the default <see cref="MatrixStructure.General"/> value. If
        /// the matrix is lower triangular, but the <see cref="Structure"/> property is set to
        /// <see cref="MatrixStructure.General"/>, this method will iterate over
        /// all elements to determine the result.</remarks>
        public override bool IsLowerTriangular
        {
            get
            {
                if (Structure == MatrixStructure.LowerTriangular)
                {
                    return true;
                }

                for (int column = 0; column < ColumnCount; column++)
                {
                    int start = this.pointerB[column];
                    int end = this.pointerE[column];

                    for (int j = start; j < end; j++)
                    {
                        if (this.rows[j] < column && values[j] != 0)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is symmetrical.
        /// </summary>
        /// <value><c>true</c> if the matrix is symmetrical; <c>false</c>, otherwise.</value>
        /// <remarks>This method returns <c>true</c> even if the <see cref="Structure"/>
        /// property has the default <see cref="MatrixStructure.General"/> value. If
        /// the matrix is symmetrical, but the <see cref="Structure"/> property is set to
        /// <see cref="MatrixStructure.General"/>, this method will iterate over
        /// all elements to determine the result.</remarks>
        public override bool IsSymmetrical
        {
            get
            {
                // Fastest way to determine, if we already know the answer.
                if (Structure == MatrixStructure.Symmetric)
                {
                    return true;
                }

                // Not symmetrical, it it's not square
                if (RowCount != ColumnCount)
                {
                    return false;
                }

                // A matrix declared triangular, diagonal or with any other non-general structure
                // is reported as not symmetric without inspecting values.
                if (Structure == MatrixStructure.General)
                {
                    for (int column = 0; column < ColumnCount; column++)
                    {
                        int start = this.pointerB[column];
                        int end = this.pointerE[column];
                        for (int j = start; j < end; j++)
                        {
                            if (values[j] != SparseGetValue(column, this.rows[j]))
                            {
                                return false;
                            }
                        }
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the matrix component at the specified row and column. It may be overridden by derived classes
        /// to provide faster element access.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns>The value of the component at the specified row and column, if the component has been set; otherwise, zero.</returns>
        protected override double SparseGetValue(int row, int column)
        {
            int i;
            if (TryGetValueIndex(row, column, out i))
            {
                return this.values[i];
            }

            return 0;
        }

        /// <summary>
        /// Sets the value of a component in the matrix. A zero value removes the stored component.
        /// </summary>
        /// <param name="value">The value of the composite.</param>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        protected override void SparseSetValue(double value, int row, int column)
        {
            int valueIndex;
            // A zero removes an existing entry and inserts nothing. A miss passes the search
            // result on as the insertion position.
            if (TryGetValueIndex(row, column, out valueIndex))
            {
                if (value == 0)
                {
                    RemoveElement(column, valueIndex);
                }
                else
                {
                    values[valueIndex] = value;
                }
            }
            else
            {
                this.InsertElement(value, row, column, valueIndex);
            }
        }

        /// <summary>
        /// Releases unused storage so that the storage holds exactly the stored entries.
        /// </summary>
        public void Compact()
        {
            // When storage already holds exactly the stored entries, there are no gaps to release.
            if (NonzeroCount == values.Length)
            {
                return;
            }

            double[] newValues = new double[this.NonzeroCount];
            int[] newIndexes = new int[this.NonzeroCount];

            // Columns are packed back to back in order. pointerB[ColumnCount] then equals the
            // entry count, so no free space remains until the next Reserve.
            int newNZ = 0;
            for (int column = 0; column < ColumnCount; column++)
            {
                int entriesInColumn = pointerE[column] - pointerB[column];
                Array.Copy(values, pointerB[column], newValues, newNZ, entriesInColumn);
                Array.Copy(rows, pointerB[column], newIndexes, newNZ, entriesInColumn);
                pointerB[column] = newNZ;
                pointerE[column] = newNZ + entriesInColumn;
                newNZ += entriesInColumn;
            }

            values = newValues;
            rows = newIndexes;
            pointerB[ColumnCount] = newValues.Length;
        }

        /// <summary>
        /// Returns a <see cref="Vector"/> representing a column of the matrix.
        /// </summary>
        /// <param name="column">The index of the column.</param>
        /// <param name="startRow">The index of the first row.</param>
        /// <param name="endRow">The index of the last row.</param>
        /// <param name="rowStride">The row stride.</param>
        /// <param name="intent">A value indicating the users intent to read or write the column.</param>
        /// <returns>A <see cref="Vector"/> representing the column.</returns>
        public override Vector GetColumn(int column, int startRow, int endRow, int rowStride, Intent intent)
        {
            if (column < 0 || column >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }

            // The pair startRow = 0 and endRow = -1 passes both range checks even when it is out
            // of range.
            if ((startRow < 0 || startRow >= RowCount) &&
                (startRow != 0 || endRow != -1))
            {
                throw new ArgumentOutOfRangeException("startRow");
            }

            if ((endRow < 0 || endRow >= RowCount) &&
                (startRow != 0 || endRow != -1))
            {
                throw new ArgumentOutOfRangeException("endRow");
            }

            // A live ColumnView is handed out only for a whole column of a general matrix, because
            // the view reads stored entries directly and knows nothing of implied triangular or
            // symmetric elements.
            if (startRow == 0 && endRow == RowCount - 1 && rowStride == 1)
            {
                if (Structure == MatrixStructure.General)
                {
                    return new ColumnView(this, column);
                }
            }

            return base.GetColumn(column, startRow, endRow, rowStride, intent);
        }

        internal SortableVector<double> GetSortableColumn(int column)
        {
            if (column < 0 || column >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }

            return new ColumnView(this, column);
        }

        /// <summary>
        /// Returns a <see cref="Vector"/> representing a row of the matrix.
        /// </summary>
        /// <param name="row">The index of the row.</param>
        /// <param name="startColumn">The index of the first column.</param>
        /// <param name="endColumn">The index of the last column.</param>
        /// <param name="columnStride">The column stride.</param>
        /// <param name="intent">A value indicating the users intent to read or write the row.</param>
        /// <returns>A <see cref="Vector"/> representing the row.</returns>
        public override Vector GetRow(int row, int startColumn, int endColumn, int columnStride, Intent intent)
        {
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }

            if ((startColumn < 0 || startColumn >= ColumnCount) &&
                (startColumn != 0 || endColumn != -1))
            {
                throw new ArgumentOutOfRangeException("startColumn");
            }

            if ((endColumn < 0 || endColumn >= ColumnCount) &&
                (startColumn != 0 || endColumn != -1))
            {
                throw new ArgumentOutOfRangeException("endColumn");
            }

            if (startColumn == 0 && endColumn == ColumnCount - 1 && columnStride == 1)
            {
                if (Structure == MatrixStructure.General)
                {
                    return new RowView(this, row);
                }
            }

            return base.GetRow(row, startColumn, endColumn, columnStride, intent);
        }

        /// <summary>
        /// Returns a writable <see cref="Vector"/> representing a diagonal of the matrix.
        /// </summary>
        /// <param name="index">The index of the diagonal relative to the main diagonal. </param>
        /// <param name="intent">A value indicating the users intent to read or write the diagonal.</param>
        /// <value>The <see cref="Vector"/> representing the diagonal of the matrix.</value>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index"/> is less than
        ///     -<see cref="Matrix.RowCount"/> or greater than or equal to <see cref="Matrix.ColumnCount"/>.</exception>
        /// <remarks>Instead of using this property repeatedly, consider caching the returning <see cref="Vector"/>.</remarks>
        public override Vector GetDiagonal(int index, Intent intent)
        {
            if (index <= -RowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (index >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // Only the read-only main diagonal has a fast path: a vector indexing straight into
            // values.
            if (index != 0 || intent == Intent.Writable)
            {
                return base.GetDiagonal(index, intent);
            }

            int length = Math.Min(RowCount, ColumnCount);
            // Writes through the returned vector change the matrix in place. Insertions or
            // removals that move storage make its indexes stale.
            int[] indexes = new int[length];
            for (int i = 0; i < indexes.Length; i++)
            {
                int k;
                // If any diagonal element is not stored, there is no slot to index, so the base
                // implementation is used instead.
                if (TryGetValueIndex(i, i, out k))
                {
                    indexes[i] = k;
                }
                else
                {
                    return base.GetDiagonal(index, intent);
                }
            }

            return new IndexedVector(this.values, indexes);
        }

        /// <summary>
        /// Gets the LU decomposition.
        /// </summary>
        /// <param name="overwriteMatrix">A value indicating whether the decomposition may overwrite the matrix.</param>
        /// <returns>The <see cref="LUDecomposition"/> object.</returns>
        public override LUDecomposition GetLUDecomposition(bool overwriteMatrix)
        {
            return new CSparseLUDecomposition(this, overwriteMatrix);
        }

        /// <summary>
        /// Gets the Cholesky decomposition.
        /// </summary>
        /// <param name="overwriteMatrix">A value indicating whether the decomposition may overwrite the matrix.</param>
        /// <returns>The <see cref="CholeskyDecomposition"/> object.</returns>
        public override CholeskyDecomposition GetCholeskyDecomposition(bool overwriteMatrix)
        {
            return new CSparseCholeskyDecomposition(this, overwriteMatrix);
        }

        /// <summary>
        /// Returns a new <see cref="Matrix"/> that is the sum of the current instance and another matrix. This method is supposed to be used by methods
        /// Matrix.Add, Matrix.Substract and the operators.
        /// </summary>
        /// <param name="transposeA">A value indicating how the currrent matrix is to be used in the product.</param>
        /// <param name="transposeB">A value indicating how the second matrix is to be used in the product.</param>
        /// <param name="factor">The factor to multiply the second matrix with.</param>
        /// <param name="matrix">The second matrix.</param>
        /// <returns>
        /// The sum of the current instance and the given matrix combined in the specified way.
        /// </returns>
        /// <remarks>
        /// <para>
        /// This method is supposed to be used by/in the methods <see cref="Matrix.Add(Matrix, Double)" />, 
        /// <see cref="Matrix.Subtract(Matrix, Double)"/> and corresponding operators.
        /// </para>
        /// </remarks>
        public override Matrix Add(TransposeOperation transposeA,
            TransposeOperation transposeB, double factor, Matrix matrix)
        {
            // Shortcut for trivial cases
            if (factor == 0)
            {
                // With factor zero the result is just a copy of this matrix, transposed if requested.
                if (transposeA == TransposeOperation.Transpose ||
                    transposeA == TransposeOperation.ConjugateTranspose)
                {
                    return Transpose();
                }

                return Clone();
            }

            SparseCompressedColumnMatrix z = matrix as SparseCompressedColumnMatrix;
            if (ReferenceEquals(z, null))
            {
                return base.Add(transposeA, transposeB, factor, matrix);
            }

            // Only the case where both operands have the same transpose operation is merged here.
            // Since Aᵀ + f·Bᵀ = (A + f·B)ᵀ, the sum is built untransposed and transposed once at
            // the end.
            if (transposeA != transposeB)
            {
                return base.Add(transposeA, transposeB, factor, matrix);
            }

            // Dimensions are checked only after the fallbacks, which do their own checking.
            ExceptionHelper.VerifyMatrixAddition(this, transposeA, transposeB, matrix);

            SparseCompressedColumnMatrix result = new SparseCompressedColumnMatrix(
                RowCount, ColumnCount,
                MatrixStructure.General, MatrixTriangle.Both,
                MatrixDiagonal.NonUnitDiagonal);

            // Rough approximate
            result.AllocateStorage(this.nonzeroCount + z.nonzeroCount);

            for (int i = 0; i < ColumnCount; i++)
            {
                int a = this.pointerB[i];
                int ae = this.pointerE[i];

                int b = z.pointerB[i];
                int be = z.pointerE[i];

                // Add this matrix and work
                while (a < ae && b < be)
                {
                    int a1 = rows[a];
                    int a2 = z.rows[b];
                    if (a1 < a2)
                    {
                        while (a < ae && a1 < a2)
                        {
                            result.SetValue(values[a], a1, i);
                            a++;
                            if (a < ae)
                            {
                                a1 = rows[a];
                            }
                        }

                        continue;
                    }

                    while (b < be && a2 < a1)
                    {
                        result.SetValue(factor * z.values[b], a2, i);
                        b++;
                        if (b < be)
                        {
                            a2 = z.rows[b];
                        }
                    }

                    if (a < ae && a1 == a2)
                    {
                        result.SetValue(values[a] + factor * z.values[b], a1, i);
                        a++;
                        if (a < ae)
                        {
                            a1 = rows[a];
                        }

                        b++;
                        if (b < be)
                        {
                            a2 = z.rows[b];
                        }
                    }
                }

                // Remainder of this matrix
                while (a < ae)
                {
                    result.SetValue(values[a], rows[a], i);
                    a++;
                }

                // Remainder of z
                while (b < be)
                {
                    result.SetValue(factor * z.values[b], z.rows[b], i);
                    b++;
                }
            }

            if (transposeA == TransposeOperation.Transpose ||
                transposeA == TransposeOperation.ConjugateTranspose)
            {
                result = (SparseCompressedColumnMatrix)result.Transpose();
            }

            return result;
        }

        /// <summary>
        /// Addes the product a specified <see cref="Matrix"/> and a <see cref="Vector"/>
        /// to another <see cref="Vector"/>.
        /// </summary>
        /// <param name="alpha">The factor to multiply the product with.</param>
        /// <param name="vector">The <see cref="Vector"/> to multiply the matrix with.</param>
        /// <param name="trans">A value indicating how the <see cref="Vector"/> is to be used in the product.</param>
        /// <param name="beta">The factor to multiply the matrix/Vector product with.</param>
        /// <param name="resultVector">The <see cref="Vector"/> to add the product of the specified <see cref="Matrix"/> and <see cref="Vector"/> to.</param>
        /// <returns>The new <see cref="Vector"/> with the result of the operation.</returns>
        public override DenseVector AddProductToVector(double alpha,
            Vector vector, TransposeOperation trans, double beta, DenseVector resultVector)
        {
            ExceptionHelper.VerifyProductAddition(this, vector, trans, resultVector);
            DenseVector vec = vector as DenseVector;
            if (ReferenceEquals(vec, null))
            {
                vec = vector.ToDenseVector();
            }

            CoreImplementations.SparseBlas.MultiplyAndAddInPlace(trans, RowCount, ColumnCount, alpha,
                Structure, this.TriangleMode, this.DiagonalMode,
                values, rows, pointerB, pointerE, vec.Storage, beta,
                resultVector.Storage);
            return resultVector;
        }

        /// <summary>
        /// Returns the matrix product of the current instace and another matrix.
        /// </summary>
        /// <param name="side">The side the matrix has in the product operation.</param>
        /// <param name="transposeA">A value indicating how the current matrix is to be used in the product.</param>
        /// <param name="transposeB">A value indicating how the second matrix is to be used in the product.</param>
        /// <param name="matrix">The matrix to multiply the current instance and second Matrix.</param>
        /// <returns>The matrix product of the matrix and the current instace.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="matrix"/> is <c>null</c>.</exception>
        public override Matrix Multiply(MatrixOperationSide side,
            TransposeOperation transposeA, TransposeOperation transposeB, Matrix matrix)
        {
            if (ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }

            double[] aColVals;
            int[] rowInds;

            SparseCompressedColumnMatrix z = matrix as SparseCompressedColumnMatrix;
            if (!ReferenceEquals(z, null))
            {
                if (side == MatrixOperationSide.Left)
                {
                    // A product with this matrix on the left side is delegated to the other sparse
                    // matrix with the roles and transpose flags swapped.
                    return matrix.Multiply(MatrixOperationSide.Right, transposeB,
                        transposeA, this);
                }

                ExceptionHelper.VerifyMatrixMultiplication(this, transposeA, matrix, transposeB);

                bool transA = transposeA != TransposeOperation.None &&
                    transposeA != TransposeOperation.Conjugate;
                bool transB = transposeB != TransposeOperation.None &&
                    transposeB != TransposeOperation.Conjugate;

                SparseCompressedColumnMatrix result;
                // Since Aᵀ·Bᵀ = (B·A)ᵀ, each column of A is multiplied by B, and the product
                // vector becomes row col of the result.
                if (transA && transB)
                {
                    // Build the transpose of the product of the second matrix and this matrix row by row.
                    result = Matrix.CreateSparse(ColumnCount, z.RowCount);
                    double[] column = new double[RowCount];
                    double[] product = new double[z.RowCount];
                    for (int col = 0; col < ColumnCount; col++)
                    {
                        int start = this.pointerB[col];
                        int count = this.pointerE[col] - start;
                        if (count != 0)
                        {
                            for (int i = 0; i < count; i++)
                            {
                                // The column is scattered into a dense work array. Only the
                                // touched slots are reset afterwards, so the array is zero again
                                // for the next column without clearing it whole.
                                column[rows[start + i]] = values[start + i];
                            }

                            CoreImplementations.SparseBlas.MultiplyAndAddInPlace(TransposeOperation.None,
                                z.RowCount, z.ColumnCount, 1.0,
                                z.Structure, z.TriangleMode, z.DiagonalMode,
                                z.values, z.rows, z.pointerB, z.pointerE,
                                (ArraySlice<double>)column, 0, (ArraySlice<double>)product);

                            for (int i = 0; i < count; i++)
                            {
                                column[rows[start + i]] = 0;
                            }

                            for (int j = 0; j < z.RowCount; j++)
                            {
                                if (product[j] != 0)
                                {
                                    // Entries are inserted with the row and column exchanged,
                                    // which stores the transpose.
                                    result.InsertEntry(product[j], col, j);
                                }
                            }
                        }
                    }

                    return result;
                }

                if (transposeB == TransposeOperation.Transpose ||
                    transposeB == TransposeOperation.ConjugateTranspose)
                {
                    z = (SparseCompressedColumnMatrix)z.Transpose();
                }

                int arows = RowCount;
                int acols = ColumnCount;

                if (transposeA == TransposeOperation.Transpose ||
                    transposeA == TransposeOperation.ConjugateTranspose)
                {
                    acols = RowCount;
                    arows = ColumnCount;
                }

                double[] a = new double[acols];
                double[] r = new double[arows];
                rowInds = z.rows;
                aColVals = z.values;

                result = Matrix.CreateSparse(arows, z.ColumnCount);
                // This clears every column range so that AppendEntry can fill the result column by
                // column in increasing order. It requires an empty matrix.
                result.SetCapacity();

                for (int col = 0; col < z.ColumnCount; col++)
                {
                    int btest = z.pointerB[col];
                    int etest = z.pointerE[col] - btest;
                    if (etest != 0)
                    {
                        // Each column of the second operand is scattered densely, multiplied by
                        // op(A), and the nonzeros are appended as a column of the result.
                        for (int i = 0; i < etest; i++)
                        {
                            a[rowInds[btest + i]] = aColVals[btest + i];
                        }

                        CoreImplementations.SparseBlas.MultiplyAndAddInPlace(transposeA,
                            RowCount, ColumnCount, 1.0,
                            Structure, this.TriangleMode, this.DiagonalMode,
                            values, rows, pointerB, pointerE,
                            (ArraySlice<double>)a, 0, (ArraySlice<double>)r);

                        for (int i = 0; i < etest; i++)
                        {
                            a[rowInds[btest + i]] = 0;
                        }

                        for (int j = 0; j < arows; j++)
                        {
                            if (r[j] != 0)
                            {
                                // AppendEntry requires columns in nondecreasing order, and rows
                                // ascending within a column. This loop order provides both.
                                result.AppendEntry(r[j], j, col);
                            }
                        }
                    }
                }

                return result;
            }

            DenseMatrix resultMatrix;
            if (side == MatrixOperationSide.Right)
            {
                ExceptionHelper.VerifyMatrixMultiplication(this, transposeA, matrix, transposeB);
                if (transposeB == TransposeOperation.None ||
                    transposeB == TransposeOperation.Conjugate)
                {
                    // Multiply right matrix column-wise

                    if (transposeA == TransposeOperation.None ||
                        transposeA == TransposeOperation.Conjugate)
                    {
                        resultMatrix = Matrix.Create(RowCount, matrix.ColumnCount);
                    }
                    else
                    {
                        resultMatrix = Matrix.Create(ColumnCount, matrix.ColumnCount);
                    }

                    // The sparse kernel needs the dense operand in column-major order, so other
                    // layouts are converted first.
                    DenseMatrix rambo = matrix as DenseMatrix;
                    if (ReferenceEquals(rambo, null))
                    {
                        rambo = matrix.ToDenseMatrix();
                    }
                    else
                    {
                        if (rambo.ElementOrder == MatrixElementOrder.RowMajor)
                        {
                            rambo = matrix.ToDenseMatrix();
                        }
                    }

                    CoreImplementations.SparseBlas.MultiplyAndAddInPlace(transposeA, RowCount, resultMatrix.ColumnCount,
                        ColumnCount, 1.0, Structure, this.TriangleMode, this.DiagonalMode,
                        values, rows, pointerB, pointerE, rambo.Storage, 0, resultMatrix.Storage);
                }
                else
                {
                    if (transposeA == TransposeOperation.None ||
                        transposeA == TransposeOperation.Conjugate)
                    {
                        resultMatrix = Matrix.Create(RowCount, matrix.RowCount);
                    }
                    else
                    {
                        resultMatrix = Matrix.Create(ColumnCount, matrix.RowCount);
                    }

                    // For a transposed right operand, a row-major array of B is the column-major
                    // array of Bᵀ. Otherwise Bᵀ is built explicitly.
                    DenseMatrix genry = matrix as DenseMatrix;
                    if (ReferenceEquals(genry, null))
                    {
                        genry = matrix.Transpose().ToDenseMatrix();
                    }
                    else
                    {
                        if (genry.ElementOrder == MatrixElementOrder.ColumnMajor)
                        {
                            genry = matrix.Transpose().ToDenseMatrix();
                        }
                    }

                    CoreImplementations.SparseBlas.MultiplyAndAddInPlace(transposeA, RowCount, matrix.RowCount,
                        ColumnCount, 1.0, Structure, this.TriangleMode, this.DiagonalMode,
                        values, rows, pointerB, pointerE, genry.Storage, 0,
                        resultMatrix.Storage);
                }

                return resultMatrix;
            }

            ExceptionHelper.VerifyMatrixMultiplication(matrix, transposeB, this, transposeA);
            if (transposeA == TransposeOperation.None ||
                transposeA == TransposeOperation.Conjugate)
            {
                if (transposeB == TransposeOperation.None ||
                    transposeB == TransposeOperation.Conjugate)
                {
                    resultMatrix = Matrix.Create(matrix.RowCount, ColumnCount);
                    int i = 0;
                    foreach (Vector column in resultMatrix.Columns)
                    {
                        Vector vc = GetColumn(i++);
                        matrix.AddProductToVector(1, vc, TransposeOperation.None, 0, (DenseVector)column);
                    }
                }
                else
                {
                    // Multiply left matrix Column-wise, transpose
                    resultMatrix = Matrix.Create(matrix.ColumnCount, ColumnCount);
                    int i = 0;
                    foreach (Vector column in resultMatrix.Columns)
                    {
                        Vector vc = GetColumn(i++);
                        matrix.AddProductToVector(1, vc, TransposeOperation.Transpose, 0, (DenseVector)column);
                    }
                }
            }
            else
            {
                if (transposeB == TransposeOperation.None ||
                    transposeB == TransposeOperation.Conjugate)
                {
                    // Multiply Right matrix row-wise
                    resultMatrix = Matrix.Create(matrix.RowCount, RowCount);
                    int i = 0;
                    foreach (Vector row in resultMatrix.Rows)
                    {
                        Vector vc = matrix.GetRow(i++);
                        AddProductToVector(1, vc, TransposeOperation.None, 0, (DenseVector)row);
                    }
                }
                else
                {
                    // Multiply right matrix column-wise, transpose
                    resultMatrix = Matrix.Create(matrix.ColumnCount, RowCount);
                    int i = 0;
                    foreach (Vector column in resultMatrix.Rows)
                    {
                        Vector vc = matrix.GetColumn(i++);
                        AddProductToVector(1, vc, TransposeOperation.None, 0, (DenseVector)column);
                    }
                }
            }

            return resultMatrix;
        }

        /// <summary>
        /// Multiplies the current matrix elementwise with another matrix and returns the result in the current matrix.
        /// </summary>
        /// <param name="matrix">The <see cref="Matrix"/> to multiply the current matrix by.</param>
        /// <returns>The current matrix after the operation.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="matrix"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="matrix"/> doesn't
        /// have the same dimensions as the current matrix.</exception>
        public override Matrix ElementwiseMultiplyInPlace(Matrix matrix)
        {
            if (ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }

            if (RowCount != matrix.RowCount)
            {
                throw ExceptionHelper.DimensionsMustAgree("matrix");
            }

            if (ColumnCount != matrix.ColumnCount)
            {
                throw ExceptionHelper.ColumnDimensionsMustAgree("matrix");
            }

            // Only stored entries are multiplied. Products that become zero stay stored as
            // explicit zeros.
            for (int j = 0; j < ColumnCount; j++)
            {
                int start = this.pointerB[j];
                int end = this.pointerE[j];
                for (int i = start; i < end; i++)
                {
                    values[i] *= matrix.GetValue(rows[i], j);
                }
            }

            return this;
        }

        /// <summary>
        /// Divides the current matrix elementwise with the values of another matrix.
        /// </summary>
        /// <param name="matrix">A <see cref="Matrix"/> containing the divisors for the current matrix.</param>
        /// <returns>The current matrix after the division.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="matrix"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="matrix"/> doesn't
        /// have the same dimensions as the current matrix.</exception>
        public override Matrix ElementwiseDivideInPlace(Matrix matrix)
        {
            if (ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }

            if (RowCount != matrix.RowCount)
            {
                throw ExceptionHelper.DimensionsMustAgree("matrix");
            }

            if (ColumnCount != matrix.ColumnCount)
            {
                throw ExceptionHelper.ColumnDimensionsMustAgree("matrix");
            }

            SparseCompressedColumnMatrix scc = matrix as SparseCompressedColumnMatrix;
            if (ReferenceEquals(scc, null))
            {
                // Any divisor that is zero or NaN at a position with no stored entry gives 0 / 0,
                // so a NaN is inserted there.
                for (int j = 0; j < this.ColumnCount; j++)
                {
                    int start = this.pointerB[j];
                    int end = this.pointerE[j];

                    // row is the next stored row of this column, with RowCount meaning none. After
                    // the last stored entry it becomes -1, which no k can match.
                    int row = start == end ? RowCount : rows[start];
                    for (int k = 0; k < RowCount; k++)
                    {
                        double mv = matrix.GetValue(k, j);
                        if (k == row)
                        {
                            values[start] /= mv;
                            start++;

                            if (start < end)
                            {
                                row = rows[start];
                            }
                            else
                            {
                                row = -1;
                            }
                        }
                        else
                        {
                            if (mv != 0 && !double.IsNaN(mv))
                            {
                                continue;
                            }

                            // InsertEntry can shift the column in storage, so the cursor is saved
                            // relative to the column start and restored afterwards. end is
                            // reloaded for the same reason.
                            int temp = start - this.pointerB[j];
                            InsertEntry(double.NaN, k, j);
                            start = this.pointerB[j] + temp;
                            end = this.pointerE[j];
                            start++;
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < ColumnCount; j++)
                {
                    int start = this.pointerB[j];
                    int end = this.pointerE[j];

                    // Two-way merge over rows k: rowj is the next stored row here, and rowm is the
                    // next stored row in the divisor. RowCount marks exhaustion.
                    int rowj = start == end ? RowCount : rows[start];

                    int sstart = scc.pointerB[j];
                    int send = scc.pointerE[j];

                    int rowm = sstart == send ? RowCount : scc.rows[sstart];
                    int k = 0;
                    while (k < RowCount)
                    {
                        if (k < rowj)
                        {
                            // There is no entry here at row k. A stored zero or NaN divisor gives
                            // NaN, a stored nonzero divisor gives zero and needs no entry, and a
                            // missing divisor also gives NaN.
                            if (k >= rowm)
                            {
                                double mv = scc.values[sstart];

                                if (mv == 0 || double.IsNaN(mv))
                                {
                                    int temp = start - this.pointerB[j];
                                    InsertEntry(double.NaN, k, j);
                                    start = this.pointerB[j] + temp + 1;
                                    end = this.pointerE[j];
                                }

                                sstart++;
                                if (sstart < send)
                                {
                                    rowm = scc.rows[sstart];
                                }
                                else
                                {
                                    rowm = this.RowCount;
                                }
                            }
                            else
                            {
                                int temp = start - this.pointerB[j];
                                InsertEntry(double.NaN, k, j);
                                start = this.pointerB[j] + temp + 1;
                                end = this.pointerE[j];
                            }
                        }
                        else
                        {
                            double mv = this.values[start];
                            // There is a stored entry here, but the divisor is an implicit zero.
                            // The result is an infinity with the sign of the value, or NaN for a
                            // stored zero.
                            if (k < rowm)
                            {
                                if (mv > 0)
                                {
                                    this.values[start] = double.PositiveInfinity;
                                }
                                else if (mv < 0)
                                {
                                    this.values[start] = double.NegativeInfinity;
                                }
                                else
                                {
                                    this.values[start] = double.NaN;
                                }
                            }
                            else
                            {
                                this.values[start] /= scc.values[sstart];
                                sstart++;
                                if (sstart < send)
                                {
                                    rowm = scc.rows[sstart];
                                }
                                else
                                {
                                    rowm = this.RowCount;
                                }
                            }

                            start++;
                            if (start < end)
                            {
                                rowj = rows[start];
                            }
                            else
                            {
                                rowj = this.RowCount;
                            }
                        }

                        k++;
                    }
                }
            }

            return this;
        }

        /// <summary>
        /// Gets the element order describing how matrix elements are stored in an
        /// architecture-addressable array.
        /// </summary>
        /// <value>The order in which array elements are stored in an architecture-addressable
        /// array.</value>
        public override MatrixElementOrder ElementOrder
        {
            get
            {
                return MatrixElementOrder.ColumnMajor;
            }
        }

        /// <summary>
        /// Returns an architecture-addressable array representing the nonzero components.
        /// </summary>
        /// <param name="rows">An array containing the row indexes for the
        /// nonzero components.</param>
        /// <param name="columns">An array containing the column indexes for the
        /// nonzero components.</param>
        /// <returns>An architecture-addressable array with the nonzero components of the matrix.</returns>
        public override double[] GetNonzeroComponents(out int[] rows, out int[] columns)
        {
            int nonZeroCount = NonzeroCount;
            double[] tmpValues = new double[nonZeroCount];
            rows = new int[nonZeroCount];
            columns = new int[nonZeroCount];

            int nzc = 0;
            for (int column = 0; column < ColumnCount; column++)
            {
                int start = this.pointerB[column];
                int end = this.pointerE[column];
                for (int j = start; j < end; j++)
                {
                    tmpValues[nzc] = values[j];
                    rows[nzc] = this.rows[j];
                    columns[nzc] = column;
                    nzc++;
                }
            }

            return tmpValues;
        }

        /// <summary>
        /// Returns a single-dimensional architecture-addressable array representation of the matrix elements.
        /// </summary>
        /// <param name="elementOrder">A value indicating the order of matrix elements in the one-dimensional array.</param>
        /// <returns>A architecture-addressable array containing the matrix elements.</returns>
        public override double[] ToArray(MatrixElementOrder elementOrder)
        {
            // The dense array is allocated with int arithmetic. Elements that are not stored stay
            // zero.
            double[] result = new double[ColumnCount * RowCount];

            switch (Structure)
            {
                case MatrixStructure.General:
                    for (int column = 0; column < ColumnCount; column++)
                    {
                        int start = this.pointerB[column];
                        int end = this.pointerE[column];
                        for (int j = start; j < end; j++)
                        {
                            int row = this.rows[j];
                            if (elementOrder == MatrixElementOrder.RowMajor)
                            {
                                result[column + ColumnCount * row] = values[j];
                            }
                            else
                            {
                                result[row + RowCount * column] = values[j];
                            }
                        }
                    }

                    break;
                case MatrixStructure.Diagonal:
                    for (int i = 0; i < ColumnCount; i++)
                    {
                        int start = this.pointerB[i];
                        int end = this.pointerE[i];
                        for (int j = start; j < end; j++)
                        {
                            int row = this.rows[j];
                            if (row == i)
                            {
                                if (elementOrder == MatrixElementOrder.RowMajor)
                                {
                                    result[i + ColumnCount * row] = values[j];
                                }
                                else
                                {
                                    result[row + RowCount * i] = values[j];
                                }
                            }
                        }
                    }

                    break;
                case MatrixStructure.LowerTriangular:
                case MatrixStructure.UpperTriangular:
                    for (int column = 0; column < ColumnCount; column++)
                    {
                        int start = this.pointerB[column];
                        int end = this.pointerE[column];
                        for (int j = start; j < end; j++)
                        {
                            int row = this.rows[j];
                            if (row == column)
                            {
                                if (DiagonalMode == MatrixDiagonal.UnitDiagonal)
                                {
                                    continue;
                                }
                            }
                            else if ((row < column) ^ (TriangleMode == MatrixTriangle.Upper))
                            {
                                continue;
                            }

                            if (elementOrder == MatrixElementOrder.RowMajor)
                            {
                                result[column + ColumnCount * row] = values[j];
                            }
                            else
                            {
                                result[row + RowCount * column] = values[j];
                            }
                        }

                        if (DiagonalMode == MatrixDiagonal.UnitDiagonal)
                        {
                            if (elementOrder == MatrixElementOrder.RowMajor)
                            {
                                result[column + ColumnCount * column] = 1;
                            }
                            else
                            {
                                result[column + RowCount * column] = 1;
                            }
                        }
                    }

                    break;
                default:
                    return base.ToArray(elementOrder);
            }

            return result;
        }

        /// <summary>
        /// Determines whether a specific matrix component can be set.
        /// </summary>
        /// <param name="row">The row index of the composite.</param>
        /// <param name="column">The column index of the composite.</param>
        /// <returns>
        /// <c>true</c> if the specified element can be set; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean IsElementWritable(int row, int column)
        {
            return true;
        }

        /// <summary>
        /// Multiplies the matrix in place by a scalar.
        /// </summary>
        /// <param name="factor">The factor to multiply the matrix.</param>
        /// <returns>The current matrix after the operation.</returns>
        public override Matrix Multiply(double factor)
        {
            for (int j = 0; j < ColumnCount; j++)
            {
                int start = this.pointerB[j];
                int end = this.pointerE[j];
                for (int i = start; i < end; i++)
                {
                    values[i] *= factor;
                }
            }

            return this;
        }

        /// <summary>
        /// Applies the specified row scaling factors to the matrix.
        /// </summary>
        /// <param name="factors">The scaling factors for the matrix rows.</param>
        /// <value>The current matrix after the operation.</value>
        /// <remarks>The operation does not actually return result of the matrix product, so the original matrix is effectively
        ///     scaled in place. This method does not create a copy before scaling the rows.</remarks>
        public override Matrix ScaleRows(Vector factors)
        {
            DenseVector factors2;
            factors2 = factors as DenseVector;
            // The fast path indexes factors2 directly by row, so it is taken only for a dense
            // vector whose storage starts at 0 with stride 1. Other vectors go through the base
            // implementation.
            if (!ReferenceEquals(factors2, null) &&
               factors2.Storage.Offset == 0 && factors2.Storage.Stride == 1)
            {
                if (factors.Length != RowCount)
                {
                    throw new DimensionMismatchException(DimensionType.Length, "factors", DimensionType.Row);
                }

                // Simple case
                for (int j = 0; j < ColumnCount; j++)
                {
                    int start = this.pointerB[j];
                    int end = this.pointerE[j];
                    for (int i = start; i < end; i++)
                    {
                        values[i] *= factors2[rows[i]];
                    }
                }

                return this;
            }

            return base.ScaleRows(factors);
        }

        /// <summary>
        /// Applies the specified column scaling factors to the matrix.
        /// </summary>
        /// <param name="factors">The scaling factors for the matrix column.</param>
        /// <value>The current matrix after the operation.</value>
        /// <remarks>The operation does not actually return result of the matrix product, so the original matrix is effectively
        ///     scaled in place. This method does not create a copy before scaling the rows.</remarks>
        public override Matrix ScaleColumns(Vector factors)
        {
            DenseVector factors2;
            factors2 = factors as DenseVector;
            if (!ReferenceEquals(factors2, null) &&
               factors2.Storage.Offset == 0 && factors2.Storage.Stride == 1)
            {
                if (factors.Length != ColumnCount)
                {
                    throw new DimensionMismatchException(DimensionType.Length, "factors", DimensionType.Column);
                }

                // Simple case
                for (int j = 0; j < ColumnCount; j++)
                {
                    int start = this.pointerB[j];
                    int end = this.pointerE[j];
                    // The column's factor is read once and applied to every stored entry of the
                    // column.
                    double mul = factors2.StorageArray[j];
                    for (int i = start; i < end; i++)
                    {
                        values[i] *= mul;
                    }
                }

                return this;
            }

            return base.ScaleColumns(factors);
        }

        /// <summary>
        /// Divides the rows of the matrix by the specified scaling factors.
        /// </summary>
        /// <param name="factors">The scaling factors for the matrix rows.</param>
        /// <value>The current matrix after the operation.</value>
        /// <remarks>The operation does not actually return result of the matrix product, so the original matrix is effectively
        ///     scaled in place. This method does not create a copy before scaling the rows.</remarks>
        public override Matrix UnscaleRows(Vector factors)
        {
            DenseVector factors2;
            factors2 = factors as DenseVector;
            if (!ReferenceEquals(factors2, null) &&
               factors2.Storage.Offset == 0 && factors2.Storage.Stride == 1)
            {
                if (factors.Length != RowCount)
                {
                    throw new DimensionMismatchException(DimensionType.Length, "factors", DimensionType.Row);
                }

                // Simple case
                for (int j = 0; j < ColumnCount; j++)
                {
                    int start = this.pointerB[j];
                    int end = this.pointerE[j];
                    for (int i = start; i < end; i++)
                    {
                        values[i] /= factors2[rows[i]];
                    }
                }

                return this;
            }

            return base.UnscaleRows(factors);
        }

        /// <summary>
        /// Divides the columns of the matrix by the specified scaling factors.
        /// </summary>
        /// <param name="factors">The scaling factors for the matrix column.</param>
        /// <value>The current matrix after the operation.</value>
        /// <remarks>The operation does not actually return result of the matrix product, so the original matrix is effectively
        ///     scaled in place. This method does not create a copy before scaling the rows.</remarks>
        public override Matrix UnscaleColumns(Vector factors)
        {
            DenseVector factors2;
            factors2 = factors as DenseVector;
            if (!ReferenceEquals(factors2, null) &&
               factors2.Storage.Offset == 0 && factors2.Storage.Stride == 1)
            {
                if (factors.Length != ColumnCount)
                {
                    throw new DimensionMismatchException(DimensionType.Length, "factors", DimensionType.Column);
                }

                // Simple case
                for (int j = 0; j < ColumnCount; j++)
                {
                    int start = this.pointerB[j];
                    int end = this.pointerE[j];
                    double mul = factors2.StorageArray[j];
                    for (int i = start; i < end; i++)
                    {
                        values[i] /= mul;
                    }
                }

                return this;
            }

            return base.UnscaleColumns(factors);
        }

        internal void Threshold(double zeroThreshold)
        {
            for (int j = 0; j < ColumnCount; j++)
            {
                int start = this.pointerB[j];
                int end = this.pointerE[j];

                // Kept entries slide down over the removed ones within the column. The freed slots
                // become part of the column's gap.
                int toRemove = 0;
                for (int i = start; i < end; i++)
                {
                    double mv = values[i];

                    if (Math.Abs(mv) < zeroThreshold)
                    {
                        toRemove++;
                        continue;
                    }

                    if (toRemove > 0)
                    {
                        // Move back by the number
                        values[i - toRemove] = mv;
                        rows[i - toRemove] = rows[i];
                    }
                }

                this.pointerE[j] -= toRemove;
                this.nonzeroCount -= toRemove;
            }

            pointerB[ColumnCount] = values.Length;
        }

        /// <summary>
        /// Removes entries which satisfy the specified condition.
        /// </summary>
        /// <param name="condition">The condition to check each entry against.</param>
        /// <remarks>
        /// This method allows you to remove an arbitrary set of nonzero entries
        /// from the matrix. By removing zeros or near-zero entries, 
        /// you can save memory and computation time.
        /// Each nonzero value is passed to the <paramref name="condition"/> function.
        /// If the function returns <c>true</c>, the element is removed from the matrix.
        /// The matrix is modified in place.
        /// </remarks>
        /// <exception cref="System.ArgumentNullException"><paramref name="condition"/> is <c>null</c>.</exception>
        public void DropEntries(Func<double, bool> condition)
        {
            if (ReferenceEquals(condition, null))
            {
                throw new ArgumentNullException("condition");
            }

            for (int j = 0; j < ColumnCount; j++)
            {
                int start = this.pointerB[j];
                int end = this.pointerE[j];

                int toRemove = 0;
                // Each stored value is passed to condition exactly once, in column order and then
                // in row order within each column.
                for (int i = start; i < end; i++)
                {
                    double mv = values[i];

                    if (condition(mv))
                    {
                        toRemove++;
                        continue;
                    }

                    if (toRemove > 0)
                    {
                        // Move back by the number
                        values[i - toRemove] = mv;
                        rows[i - toRemove] = rows[i];
                    }
                }

                this.pointerE[j] -= toRemove;
                this.nonzeroCount -= toRemove;
            }

            pointerB[ColumnCount] = values.Length;
        }

        /// <summary>
        /// Returns the transpose of the matrix.
        /// </summary>
        /// <returns>A <see cref="Matrix"/> that is the transpose of the current Matrix.</returns>
        public override Matrix Transpose()
        {
            // The transpose is built by counting sort. The entries of each row are counted, row
            // starts are set by prefix sums, and entries are scattered in column order, so each
            // new column gets ascending rows. For example, row counts {2, 0, 1} give pointerB {0,
            // 2, 2, 3}.
            SparseCompressedColumnMatrix result = Matrix.CreateSparse(ColumnCount, RowCount, this.nonzeroCount);
            result.Structure = Structure;
            result.DiagonalMode = DiagonalMode;
            // The stored triangle swaps sides under transposition. Other triangle modes keep the
            // default.
            switch (TriangleMode)
            {
                case MatrixTriangle.Upper:
                    result.TriangleMode = MatrixTriangle.Lower;
                    break;
                case MatrixTriangle.Lower:
                    result.TriangleMode = MatrixTriangle.Upper;
                    break;
            }

            // Count entries in each row
            int[] rowCounts = new int[RowCount];
            for (int i = 0; i < ColumnCount; i++)
            {
                int start = this.pointerB[i];
                int end = this.pointerE[i];
                for (int j = start; j < end; j++)
                {
                    rowCounts[rows[j]]++;
                }
            }

            // Prepare the result matrix
            result.nonzeroCount = this.nonzeroCount;
            result.values = new double[this.nonzeroCount];
            result.rows = new int[this.nonzeroCount];
            result.pointerB = new int[RowCount + 1];
            result.pointerE = new int[RowCount];

            result.pointerB[0] = 0;
            for (int i = 0; i < RowCount; i++)
            {
                result.pointerE[i] = result.pointerB[i];
                result.pointerB[i + 1] = result.pointerB[i] + rowCounts[i];
            }

            for (int i = 0; i < ColumnCount; i++)
            {
                int start = this.pointerB[i];
                int end = this.pointerE[i];
                for (int j = start; j < end; j++)
                {
                    int row = this.rows[j];
                    int entryNo = result.pointerE[row];
                    result.values[entryNo] = values[j];
                    result.rows[entryNo] = i;
                    result.pointerE[row]++;
                }
            }

            return result;
        }
        #endregion

        #region Matrix Data Methods

        /// <summary>
        /// Calculates the specified norm of the matrix.
        /// </summary>
        /// <param name="norm">One of the enumeration values that specifies the type of norm to calculate.</param>
        /// <returns>A double precision, floating-point value containing the magnitude of the norm.</returns>
        protected override double NormInternal(MatrixNorm norm)
        {
            switch (norm)
            {
                case MatrixNorm.Frobenius:
                    double sum = 0;
                    for (int j = 0; j < ColumnCount; j++)
                    {
                        int start = this.pointerB[j];
                        int end = this.pointerE[j];
                        for (int i = start; i < end; i++)
                        {
                            double mv = values[i];
                            sum += mv * mv;
                        }
                    }

                    return Math.Sqrt(sum);
                case MatrixNorm.OneNorm:
                    double max = 0;

                    for (int j = 0; j < ColumnCount; j++)
                    {
                        int start = this.pointerB[j];
                        int end = this.pointerE[j];
                        double sum2 = 0;
                        for (int i = start; i < end; i++)
                        {
                            sum2 += Math.Abs(values[i]);
                        }

                        max = Math.Max(max, sum2);
                    }

                    return max;
                case MatrixNorm.InfinityNorm:
                    double max2 = 0;

                    // The row sums are accumulated in one pass over the columns, then the largest
                    // is taken.
                    double[] rowSums = new double[RowCount];
                    for (int j = 0; j < ColumnCount; j++)
                    {
                        int start = this.pointerB[j];
                        int end = this.pointerE[j];
                        for (int i = start; i < end; i++)
                        {
                            int row = rows[i];
                            rowSums[row] += Math.Abs(values[i]);
                        }
                    }

                    for (int i = 0; i < RowCount; i++)
                    {
                        max2 = Math.Max(rowSums[i], max2);
                    }

                    return max2;
                case MatrixNorm.Maximum:
                    double maxElement = 0;

                    for (int j = 0; j < ColumnCount; j++)
                    {
                        int start = this.pointerB[j];
                        int end = this.pointerE[j];
                        for (int i = start; i < end; i++)
                        {
                            maxElement = Math.Max(maxElement, Math.Abs(values[i]));
                        }
                    }

                    return maxElement;
                default:
                    return base.NormInternal(norm);
            }
        }

        #endregion

        /// <summary>
        /// Computes the column sums for the current matrix.
        /// </summary>
        /// <value>A new <see cref="DenseVector"/>.</value>
        public override DenseVector GetColumnSums()
        {
            DenseVector result = Vector.Create(ColumnCount);
            for (int j = 0; j < ColumnCount; j++)
            {
                double sum = 0;
                int start = this.pointerB[j];
                int end = this.pointerE[j];
                for (int i = start; i < end; i++)
                {
                    sum += values[i];
                }
                result.SetValue(sum, j);
            }

            return result;
        }

        /// <summary>
        /// Computes the row sums for the current matrix.
        /// </summary>
        /// <value>A new <see cref="DenseVector"/>.</value>
        public override DenseVector GetRowSums()
        {
            DenseVector result = Vector.Create(RowCount);
            for (int j = 0; j < ColumnCount; j++)
            {
                int start = this.pointerB[j];
                int end = this.pointerE[j];
                for (int i = start; i < end; i++)
                {
                    int row = this.rows[i];
                    result.StorageArray[row] += values[i];
                }
            }

            return result;
        }

        /// <summary>
        /// Copies this matrix into a target matrix, which must have the same dimensions and element order.
        /// </summary>
        /// <param name="matrix">The target matrix.</param>
        /// <param name="operation">The operation.</param>
        /// <returns>The target matrix.</returns>
        public override Matrix CopyTo(Matrix matrix, TransposeOperation operation)
        {
            ExceptionHelper.VerifyCopyTo(this, null, matrix, "matrix", operation);

            // With a transpose, each column of this matrix is copied into the corresponding row of
            // the target.
            if ((operation & TransposeOperation.Transpose) == 0)
            {
                var targetColumns = matrix.Columns.GetEnumerator();
                foreach (var column in this.Columns)
                {
                    targetColumns.MoveNext();
                    var targetColumn = (Vector)targetColumns.Current;
                    column.CopyTo(targetColumn);
                }
            }
            else
            {
                var targetRows = matrix.Rows.GetEnumerator();
                foreach (var column in this.Columns)
                {
                    targetRows.MoveNext();
                    var targetRow = (Vector)targetRows.Current;
                    column.CopyTo(targetRow);
                }
            }

            return matrix;
        }

        /// <summary>
        /// Replaces the storage arrays of the matrix by copies of themselves.
        /// </summary>
        public override void CloneData()
        {
            // Each storage array gets its own copy, so the matrix no longer shares storage with
            // clones or views that shared it before.
            pointerB = (int[])pointerB.Clone();
            pointerE = (int[])pointerE.Clone();
            rows = (int[])rows.Clone();
            values = (double[])values.Clone();
        }

        /// <summary>
        /// Sets the value of the component at the specified row and column.
        /// </summary>
        public override void InsertEntry(double value, int row, int column)
        {
            SetValue(value, row, column);
        }

        internal void SetCapacity()
        {
            if (this.nonzeroCount != 0)
            {
                throw new InvalidOperationException();
            }

            // Every column after the first is pointed at the storage end, so AppendEntry can place
            // columns back to back from index 0.
            int temp = rows.Length;
            for (int i = 1; i < ColumnCount; i++)
            {
                this.pointerB[i] = this.pointerE[i] = temp;
            }

            this.pointerB[0] = 0;
            if (this.pointerE.Length > 0)
            {
                this.pointerE[0] = 0;
            }
        }

        /// <summary>
        /// Appends an entry after all stored data, which gives amortized constant-time
        /// construction. Calls must come in nondecreasing column order, with rows ascending within
        /// a column. lastColumn records the last column written.
        /// </summary>
        internal void AppendEntry(double value, int row, int column)
        {
            // Do we need to expand the arrays?
            if (this.nonzeroCount == rows.Length)
            {
                // The storage grows by about half. For example, 10 entries grow to 16 slots. The
                // start and end of every later column are moved to the new end so that they stay
                // beyond the data.
                int newLen = 1 + (int)(1.5 * this.nonzeroCount);
                Array.Resize(ref this.rows, newLen);
                Array.Resize(ref this.values, newLen);
                for (int i = column + 1; i < ColumnCount; i++)
                {
                    this.pointerB[i] = this.pointerE[i] = newLen;
                }
            }

            if (Structure == MatrixStructure.Symmetric)
            {
                // A symmetric matrix stores only one triangle, so an entry from the other side is
                // mirrored into the stored one.
                if ((TriangleMode == MatrixTriangle.Upper) ^ (row < column))
                {
                    int temp = row;
                    row = column;
                    column = temp;
                }
            }

            // Columns skipped since the last append get empty ranges that start where the previous
            // column ended.
            for (int col = lastColumn + 1; col <= column; col++)
            {
                this.pointerB[col] = this.pointerE[col - 1];
                this.pointerE[col] = this.pointerB[col];
            }

            rows[this.nonzeroCount] = row;
            values[this.nonzeroCount] = value;

            this.nonzeroCount++;

            this.pointerE[column] = this.nonzeroCount;
            lastColumn = column;
        }

        /// <summary>
        /// Copies a whole column after the last column written, under the same ordering rule as
        /// AppendEntry.
        /// </summary>
        internal void InsertColumn(int i, SortableVector<double> data)
        {
            for (int j = lastColumn + 1; j <= i; j++)
            {
                this.pointerB[j] = this.pointerE[j - 1];
                this.pointerE[j] = this.pointerB[j];
            }

            ArraySplice<double> sv = data.GetSortingKeys();
            int count = sv.Length;
            Array.Copy(sv.Keys.Values, sv.Keys.Offset, rows, pointerB[i], count);
            Array.Copy(sv.Values, sv.Offset, values, pointerB[i], count);

            this.nonzeroCount += count;

            this.pointerE[i] = this.nonzeroCount;
            lastColumn = i;
        }

        /// <summary>
        /// Gets the components of a matrix (triplets and values).
        /// </summary>
        /// <value>An enumerable collection of row/column/value triplets.</value>
        public override IEnumerable<RowColumnValueTriplet> NonzeroComponents
        {
            get
            {
                for (int column = 0; column < this.ColumnCount; column++)
                {
                    int start = this.pointerB[column];
                    int end = this.pointerE[column];
                    for (int idx = start; idx < end; idx++)
                    {
                        double value = values[idx];
                        // Explicitly stored zeros are skipped.
                        if (value == 0)
                        {
                            continue;
                        }

                        yield return new RowColumnValueTriplet(
                            this.rows[idx], column, value);
                    }
                }
            }
        }

        /// <summary>
        /// Extracts a triangle from a matrix.
        /// </summary>
        /// <param name="triangleMode">The requested triangle.</param>
        /// <param name="diagonalMode">The requested diagonal mode.</param>
        /// <returns>A new matrix resulting from extracting the triangle.</returns>
        public override SparseMatrix ExtractTriangle(MatrixTriangle triangleMode,
            MatrixDiagonal diagonalMode)
        {
            var result = new SparseCompressedColumnMatrix(this.RowCount, this.ColumnCount,
                triangleMode == MatrixTriangle.Upper ?
                    MatrixStructure.UpperTriangular : MatrixStructure.LowerTriangular,
                    triangleMode, diagonalMode);
            result.nonzeroCount = this.nonzeroCount;

            result.pointerB = (int[])pointerB.Clone();
            result.pointerE = (int[])pointerE.Clone();
            result.rows = (int[])rows.Clone();
            result.values = (double[])values.Clone();

            // With a non-unit diagonal, the diagonal belongs to the extracted triangle. With a
            // unit diagonal, it is dropped. offset shifts the cut by one row accordingly.
            int offset = diagonalMode == MatrixDiagonal.UnitDiagonal ? 0 : 1;
            for (int column = 0; column < ColumnCount; column++)
            {
                int start = result.pointerB[column];
                int end = result.pointerE[column];

                if (triangleMode == MatrixTriangle.Upper)
                {
                    // Ascending rows mean the entries below the cut sit at the end of the column,
                    // so shrinking pointerE drops them. The lower case raises pointerB instead.
                    // The storage itself is shared only by copy.
                    while (--end >= start && rows[end] >= column + offset)
                    {
                        result.nonzeroCount--;
                    }

                    result.pointerE[column] = end + 1;
                    continue;
                }

                while (start < end && rows[start] <= column - offset)
                {
                    start++;
                    result.nonzeroCount--;
                }

                result.pointerB[column] = start;
            }

            return result;
        }

        /// <summary>
        /// Adds a specified value to a specified nonzero component of the matrix.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="row"/> is less than zero or greater
        /// than or equal to <see cref="Matrix.RowCount"/>. --or-- <paramref name="column"/> is less than zero or greater
        /// than or equal to <see cref="Matrix.ColumnCount"/>.</exception>
        public override void AddAt(int row, int column, double value)
        {
            int valueIndex;
            // A missing entry is created. InsertEntry ignores a zero value.
            if (TryGetValueIndex(row, column, out valueIndex))
            {
                values[valueIndex] += value;
            }
            else
            {
                InsertEntry(value, row, column);
            }
        }

        /// <summary>
        /// Multiplies a specified value to a specified nonzero component of the matrix.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="row"/> is less than zero or greater
        /// than or equal to <see cref="Matrix.RowCount"/>. --or-- <paramref name="column"/> is less than zero or greater
        /// than or equal to <see cref="Matrix.ColumnCount"/>.</exception>
        public override void MultiplyAt(int row, int column, double value)
        {
            int valueIndex;
            // A missing entry is zero and stays zero under multiplication, so nothing is inserted.
            if (TryGetValueIndex(row, column, out valueIndex))
            {
                values[valueIndex] *= value;
            }
        }

        /// <summary>
        /// Divides a specified value to a specified nonzero component of the matrix.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="row"/> is less than zero or greater
        /// than or equal to <see cref="Matrix.RowCount"/>. --or-- <paramref name="column"/> is less than zero or greater
        /// than or equal to <see cref="Matrix.ColumnCount"/>.</exception>
        public override void DivideAt(int row, int column, double value)
        {
            int valueIndex;
            if (TryGetValueIndex(row, column, out valueIndex))
            {
                values[valueIndex] /= value;
            }
        }

        /// <summary>
        /// Subtracts a specified value from a specified nonzero component of the matrix.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="row"/> is less than zero or greater
        /// than or equal to <see cref="Matrix.RowCount"/>. --or-- <paramref name="column"/> is less than zero or greater
        /// than or equal to <see cref="Matrix.ColumnCount"/>.</exception>
        public override void SubtractAt(int row, int column, double value)
        {
            int valueIndex;
            if (TryGetValueIndex(row, column, out valueIndex))
            {
                values[valueIndex] -= value;
            }
            else
            {
                InsertEntry(-value, row, column);
            }
        }

        /// <summary>
        /// Perform a right-permutation of the rows of the matrix according to the specified permutation.
        /// </summary>
        /// <param name="permutation">A permutation.</param>
        /// <returns>The current instance.</returns>
        public override Matrix PermuteRows(Permutation permutation)
        {
            if (ReferenceEquals(permutation, null) || permutation.IsIdentity)
            {
                return this;
            }

            // Row indexes are remapped in place, and each column is re-sorted so that rows stay
            // ascending.
            int[] rowsArray = this.rows;
            for (int column = 0; column < ColumnCount; column++)
            {
                int start = this.pointerB[column];
                int end = this.pointerE[column];
                for (int i = start; i < end; i++)
                {
                    rowsArray[i] = permutation[rowsArray[i]];
                }

                rowsArray.QuickSortRows(values, start, end - start);
            }

            return this;
        }

        /// <summary>
        /// Swaps two rows of the matrix.
        /// </summary>
        /// <param name="row1">The index of the first row.</param>
        /// <param name="row2">The index of the second row.</param>
        /// <returns>The current instance.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="row1"/> is negative or
        /// greater than or equal to <see cref="Matrix.RowCount"/>. -OR-
        /// <paramref name="row2"/> is negative or
        /// greater than or equal to <see cref="Matrix.RowCount"/>.</exception>
        public override Matrix SwapRows(int row1, int row2)
        {
            if (row1 < 0 || row1 >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row1");
            }

            if (row2 < 0 || row2 >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row1");
            }

            if (row1 == row2)
            {
                return this;
            }

            // This swaps without a temporary so that row1 < row2. The slide loops below depend on
            // that order.
            if (row1 > row2)
            {
                row1 += row2;
                row2 = row1 - row2;
                row1 -= row2;
            }

            for (int column = 0; column < ColumnCount; column++)
            {
                int p1, p2;
                bool d1 = TryGetValueIndex(row1, column, out p1);
                bool d2 = TryGetValueIndex(row2, column, out p2);

                if (d1)
                {
                    double v1 = values[p1];

                    if (d2)
                    {
                        // Both exist. Simple case.
                        values[p1] = values[p2];
                        values[p2] = v1;
                    }
                    else
                    {
                        // There is not a second entry.
                        // Find the correct position.
                        p1++;

                        while (p1 < this.pointerE[column] && rows[p1] < row2)
                        {
                            values[p1 - 1] = values[p1];
                            rows[p1 - 1] = rows[p1];
                            p1++;
                        }

                        values[p1 - 1] = v1;
                        rows[p1 - 1] = row2;
                    }
                }
                else if (d2)
                {
                    double v2 = values[p2];

                    // There is not a first entry.
                    // Find the correct position.
                    p2--;
                    while (p2 >= this.pointerB[column] && rows[p2] > row1)
                    {
                        values[p2 + 1] = values[p2];
                        rows[p2 + 1] = rows[p2];
                        p2--;
                    }

                    values[p2 + 1] = v2;
                    rows[p2 + 1] = row1;
                }
            }

            return this;
        }

        /// <summary>
        /// Swaps two columns of the matrix.
        /// </summary>
        /// <param name="column1">The index of the first column.</param>
        /// <param name="column2">The index of the second column.</param>
        /// <returns>The current instance.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="column1"/> is negative or
        /// greater than or equal to <see cref="Matrix.ColumnCount"/>. -OR-
        /// <paramref name="column2"/> is negative or
        /// greater than or equal to <see cref="Matrix.ColumnCount"/>.</exception>
        public override Matrix SwapColumns(int column1, int column2)
        {
            if (column1 < 0 || column1 >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column1");
            }

            if (column2 < 0 || column2 >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column2");
            }

            // Only the column ranges are exchanged, and no data moves. The ranges no longer appear
            // in storage order afterwards, and the gap logic in InsertElement reads neighbouring
            // ranges.
            int temp = pointerB[column1];
            int tempe = pointerE[column1];

            pointerB[column1] = pointerB[column2];
            pointerE[column1] = pointerE[column2];

            pointerB[column2] = temp;
            pointerE[column2] = tempe;

            return this;
        }

        /// <summary>
        /// Perform a right-permutation of the columns of the matrix according to the specified permutation.
        /// </summary>
        /// <param name="permutation">A permutation.</param>
        /// <returns>The current instance.</returns>
        /// <exception cref="System.ArgumentException"><paramref name="permutation"/> has a length greater
        /// than <see cref="Matrix.ColumnCount"/>.</exception>
        public override Matrix PermuteColumns(Permutation permutation)
        {
            if (ReferenceEquals(permutation, null) || permutation.IsIdentity)
            {
                return this;
            }

            if (permutation.Length > ColumnCount)
            {
                throw new ArgumentException();
            }

            // As with SwapColumns, only the range pointers are permuted.
            permutation.Apply(pointerB);
            permutation.Apply(pointerE);

            return this;
        }

        /// <summary>
        /// Populates a <see cref="SerializationInfo" /> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination <see cref="StreamingContext" /> for this serialization.</param>
        /// <exception cref="ArgumentNullException"><paramref name="info" /> is <c>null</c>.</exception>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            base.GetObjectData(info, context);

            // The key names must match those read by the deserialization constructor. The
            // per-thread work buffers are not written.
            info.AddValue("values", values, values.GetType());
            info.AddValue("pointerB", pointerB, pointerB.GetType());
            info.AddValue("pointerE", pointerE, pointerE.GetType());
            info.AddValue("rowIndexes", rows, rows.GetType());
        }

        /// <summary>
        /// Returns the result of a linear system solved using this (coefficient) matrix.
        /// </summary>
        /// <param name="rightHandSide">The (right-hand side) vector. </param>
        /// <param name="overwrite">If <c>true</c>, the values in the right-hand side vector may be overwritten by the solution.</param>
        /// <returns>The solution of the system.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="rightHandSide"/> is <c>null</c>.</exception>
        public override DenseVector Solve(DenseVector rightHandSide, bool overwrite)
        {
            if (ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }

            if (RowCount != ColumnCount)
            {
                throw ExceptionHelper.MatrixMustBeSquare();
            }

            if (RowCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "rightHandSide", DimensionType.Row);
            }

            switch (Structure)
            {
                case MatrixStructure.LowerTriangular:
                case MatrixStructure.UpperTriangular:
                    // Triangular systems are solved directly by substitution. General matrices use
                    // LU, and other structures use Cholesky.
                    DenseVector result = overwrite ? rightHandSide : Vector.Create(rightHandSide.Length);
                    CoreImplementations.SparseBlas.TriangularSolve(
                        TransposeOperation.None, RowCount, 1.0,
                        this.Structure, this.TriangleMode, this.DiagonalMode,
                        this.values, this.rows, this.pointerB, this.pointerE,
                        rightHandSide.Storage, result.Storage);
                    if (!overwrite)
                    {
                        rightHandSide = result;
                    }

                    break;
                case MatrixStructure.General:
                    LUDecomposition lud = new CSparseLUDecomposition(this, false);
                    return lud.Solve(rightHandSide, overwrite);
                default:
                    var chd = new CSparseCholeskyDecomposition(this, false);
                    return chd.Solve(rightHandSide, overwrite);
            }

            return rightHandSide;
        }

        /// <summary>
        /// Computes the nonzero pattern of the solution for right-hand side pattern xi, copies that
        /// pattern back into xi, and solves in place in x. Returns the number of nonzero positions.
        /// The per-thread stack is sized from x on the first call in each thread and reused
        /// afterwards.
        /// </summary>
        internal int BoundedReach(int k, int[] xi, double[] x)
        {
            if (!localReach.IsValueCreated)
            {
                // Each thread gets its own stack, so concurrent solves with the same matrix do not
                // share work space.
                localReach.Value = new int[x.Length];
            }

            int[] stack = localReach.Value;
            int top = this.Reach(x.Length, k, xi, stack);
            Array.Copy(stack, xi, top);
            this.WorkSolve(top, stack, x);
            return top;
        }

        /// <summary>
        /// Returns the result of a linear system solved using this (coefficient) matrix.
        /// </summary>
        /// <param name="rightHandSide">The (right-hand side) matrix. </param>
        /// <param name="overwrite">If <c>true</c>, the values in the right-hand side matrix may be overwritten by the solution.</param>
        /// <returns>The solution of the system.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="rightHandSide"/> is <c>null</c>.</exception>
        /// <exception cref="System.NotSupportedException">The structure of the matrix is not supported.</exception>
        public override DenseMatrix Solve(DenseMatrix rightHandSide, bool overwrite)
        {
            if (ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }

            if (RowCount != ColumnCount)
            {
                throw ExceptionHelper.MatrixMustBeSquare();
            }

            if (RowCount != rightHandSide.RowCount)
            {
                throw ExceptionHelper.DimensionsMustAgree("rightHandSide");
            }

            switch (Structure)
            {
                case MatrixStructure.LowerTriangular:
                case MatrixStructure.UpperTriangular:
                    DenseMatrix result = Matrix.Create(rightHandSide.RowCount,
                        rightHandSide.ColumnCount);
                    CoreImplementations.SparseBlas.TriangularSolve(
                        TransposeOperation.None, RowCount, rightHandSide.ColumnCount, 1.0,
                        this.Structure, this.TriangleMode, this.DiagonalMode,
                        this.values, this.rows, this.pointerB, this.pointerE,
                        rightHandSide.Storage, result.Storage);
                    // The kernel writes into a separate result. With overwrite, that result is
                    // then copied back into the right-hand side.
                    if (overwrite)
                    {
                        result.CopyTo(rightHandSide);
                    }
                    else
                    {
                        rightHandSide = result;
                    }

                    break;
                case MatrixStructure.General:
                    LUDecomposition lud = new CSparseLUDecomposition(this, false);
                    return lud.Solve(rightHandSide, overwrite);
                default:
                    throw new NotSupportedException();
            }

            return rightHandSide;
        }

        /// <summary>
        /// Returns the result of a linear system involving the transpose of this (coefficient) matrix (S^T * x = y)
        /// for the matrix S (the current instance) and the given right-hand side matrix (y).
        /// </summary>
        /// <param name="rightHandSide">The (right-hand side) matrix. </param>
        /// <param name="overwrite">If <c>true</c>, the values in the right-hand side matrix may be overwritten by the solution.</param>
        /// <returns>The solution of the system.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="rightHandSide"/> is <c>null</c>.</exception>
        /// <exception cref="System.NotSupportedException">The structure of the matrix is not supported.</exception>
        public override DenseMatrix SolveTranspose(DenseMatrix rightHandSide, bool overwrite)
        {
            if (ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }

            if (RowCount != ColumnCount)
            {
                throw ExceptionHelper.MatrixMustBeSquare();
            }

            if (RowCount != rightHandSide.RowCount)
            {
                throw ExceptionHelper.DimensionsMustAgree("rightHandSide");
            }

            switch (Structure)
            {
                case MatrixStructure.LowerTriangular:
                case MatrixStructure.UpperTriangular:
                    DenseMatrix result = Matrix.Create(rightHandSide.RowCount,
                        rightHandSide.ColumnCount);
                    // The transposed triangular solve is run one right-hand side column at a time.
                    for (int i = 0; i < rightHandSide.ColumnCount; i++)
                    {
                        CoreImplementations.SparseBlas.TriangularSolve(
                            TransposeOperation.Transpose, RowCount, 1.0,
                            this.Structure, this.TriangleMode, this.DiagonalMode,
                            this.values, this.rows, this.pointerB, this.pointerE,
                            (ArraySlice<double>)rightHandSide.Storage.Column(i),
                            (ArraySlice<double>)result.Storage.Column(i));
                    }

                    if (overwrite)
                    {
                        result.CopyTo(rightHandSide);
                    }
                    else
                    {
                        rightHandSide = result;
                    }

                    break;
                case MatrixStructure.General:
                    LUDecomposition lud = new CSparseLUDecomposition(this, false);
                    return lud.SolveTranspose(rightHandSide, overwrite);
                default:
                    throw new NotSupportedException();
            }

            return rightHandSide;
        }

        /// <summary>
        /// Returns the result of a linear system involving the transpose of this (coefficient) matrix (S^T * x = y)
        /// for the matrix S (the current instance) and the given right-hand side vector (y).
        /// </summary>
        /// <param name="rightHandSide">The (right-hand side) vector. </param>
        /// <param name="overwrite">If <c>true</c>, the values in the right-hand side vector may be overwritten by the solution.</param>
        /// <returns>The solution of the system.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="rightHandSide"/> is <c>null</c>.</exception>
        /// <exception cref="System.NotSupportedException">The structure of the matrix is not supported.</exception>
        public override DenseVector SolveTranspose(DenseVector rightHandSide, bool overwrite)
        {
            if (ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }

            if (RowCount != ColumnCount)
            {
                throw ExceptionHelper.MatrixMustBeSquare();
            }
            if (RowCount != rightHandSide.Length)
            {
                throw ExceptionHelper.DimensionsMustAgree("rightHandSide");
            }

            switch (Structure)
            {
                case MatrixStructure.LowerTriangular:
                case MatrixStructure.UpperTriangular:
                    // Without overwrite, the solve runs in place on a dense copy.
                    if (!overwrite)
                    {
                        rightHandSide = rightHandSide.ToDenseVector();
                    }

                    CoreImplementations.SparseBlas.TriangularSolve(
                        TransposeOperation.Transpose, RowCount, 1.0,
                        this.Structure, this.TriangleMode, this.DiagonalMode,
                        this.values, this.rows, this.pointerB, this.pointerE,
                        rightHandSide.Storage, rightHandSide.Storage);
                    break;
                case MatrixStructure.General:
                    LUDecomposition lud = new CSparseLUDecomposition(this, false);
                    return lud.SolveTranspose(rightHandSide, overwrite);
                default:
                    throw new NotSupportedException();
            }

            return rightHandSide;
        }
        #region IResizableMatrix Members

        void IResizableMatrix.Resize(int rows, int columns)
        {
            if (rows < 0)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }

            if (columns < 0)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }

            // The pointer arrays grow by about 20%, or to the new column count if that is larger.
            // For example, 10 columns resized to 11 get arrays for 12 starts.
            if (this.pointerE.Length < columns)
            {
                int[] newBeg = new int[Math.Max(columns + 1, (int)(1.2 * ColumnCount))];
                Array.Copy(this.pointerB, newBeg, ColumnCount + 1);
                this.pointerB = newBeg;

                int[] newEnd = new int[newBeg.Length - 1];
                Array.Copy(this.pointerE, newEnd, ColumnCount);
                this.pointerE = newEnd;
            }

            if (ColumnCount == 0)
            {
                this.pointerB[0] = 0;
            }

            for (int i = ColumnCount; i < columns; i++)
            {
                // New columns are empty and start at the previous start, so all of the trailing
                // free space stays with the last column.
                this.pointerB[i + 1] = this.pointerE[i] = this.pointerB[i];
            }

            if (rows < RowCount)
            {
                for (int column = Math.Min(ColumnCount, columns), i = 0; i < column; i++)
                {
                    int start = this.pointerB[i];
                    int end = this.pointerE[i];
                    // Rows are ascending, so the entries at or beyond the new row count are the
                    // tail of each column and are dropped by moving pointerE.
                    while (--end >= start && this.rows[end] >= rows)
                    {
                        this.nonzeroCount--;
                    }

                    this.pointerE[i] = end + 1;
                }
            }

            this.rowCount = rows;
            this.columnCount = columns;
            // pointerB[ColumnCount] must mark the storage end again after the column count
            // changes.
            this.pointerB[ColumnCount] = values.Length;
        }

        void IResizableMatrix.DeleteRow(int row)
        {
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }

            // Entries of the deleted row are removed, and every later row index in the column
            // drops by one. On a miss, index already points at the first row above the deleted
            // one.
            for (int j = 0; j < ColumnCount; j++)
            {
                int index;
                if (TryGetValueIndex(row, j, out index))
                {
                    this.pointerE[j]--;
                    this.nonzeroCount--;
                    while (index < this.pointerE[j])
                    {
                        values[index] = values[index + 1];
                        rows[index] = rows[index + 1] - 1;
                        index++;
                    }
                }
                else
                {
                    while (index < this.pointerE[j])
                    {
                        rows[index]--;
                        index++;
                    }
                }
            }

            this.rowCount--;
        }

        void IResizableMatrix.DeleteColumn(int column)
        {
            if (column < 0 || column >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }

            this.nonzeroCount -= pointerE[column] - pointerB[column];
            // Shifting pointerB by one more element than pointerE carries the storage-end marker
            // along.
            Array.Copy(
                this.pointerB, column + 1, this.pointerB, column, this.ColumnCount - column);
            Array.Copy(
                this.pointerE, column + 1, this.pointerE, column, this.ColumnCount - column - 1);
            this.columnCount--;
        }

        void IResizableMatrix.DeleteRows(int row, int count)
        {
            if (row < 0 || row >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }

            if (count < 0 || row + count > RowCount)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            if (count == 0)
            {
                return;
            }

            for (int j = 0; j < ColumnCount; j++)
            {
                int index;
                // The search result, hit or miss, is the first position with a row at or above
                // row. The following run of rows below row + count is removed.
                TryGetValueIndex(row, j, out index);
                int length = 0;
                while (index + length < this.pointerE[j] && this.rows[index + length] < row + count)
                {
                    length++;
                }

                Array.Copy(values, index + length, values, index, this.pointerE[j] - index - length);
                for (int i = 0; i < this.pointerE[j] - index - length; i++)
                {
                    // Entries after the removed run slide down and are renumbered by count.
                    this.rows[index + i] = this.rows[index + i + length] - count;
                }

                this.pointerE[j] -= length;
                this.nonzeroCount -= length;
            }

            this.rowCount -= count;
        }

        void IResizableMatrix.DeleteColumns(int column, int count)
        {
            if (column < 0 || column >= ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }

            if (count < 0 || column + count > ColumnCount)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            for (int i = 0; i < count; i++)
            {
                this.nonzeroCount -= this.pointerE[column + i] - this.pointerB[column + i];
            }

            Array.Copy(
                this.pointerB, column + count, this.pointerB, column, this.ColumnCount + 1 - column - count);
            Array.Copy(
                this.pointerE, column + count, this.pointerE, column, this.ColumnCount - column - count);
            this.columnCount -= count;
        }

        void IResizableMatrix.AppendRow(Vector values)
        {
            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("values");
            }

            if (values.Length != ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Column);
            }

            // The new row index is taken before resizing. Each value is appended at the end of its
            // column, which keeps rows ascending.
            int r = RowCount;
            ((IResizableMatrix)this).Resize(this.RowCount + 1, this.ColumnCount);
            foreach (var iv in values.NonzeroComponents)
            {
                var componentInfo = iv;

                InsertElement(componentInfo.Value, r, componentInfo.Index,
                    pointerE[componentInfo.Index]);
            }
        }

        void IResizableMatrix.AppendRow()
        {
            ((IResizableMatrix)this).Resize(this.RowCount + 1, this.ColumnCount);
        }

        void IResizableMatrix.AppendColumn(Vector values)
        {
            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("values");
            }

            if (values.Length != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Row);
            }

            int c = this.ColumnCount;
            ((IResizableMatrix)this).Resize(this.RowCount, this.ColumnCount + 1);
            foreach (var componentInfo in values.NonzeroComponents)
            {
                InsertElement(componentInfo.Value, componentInfo.Index, c,
                    pointerE[c]);
            }
        }

        void IResizableMatrix.AppendColumn()
        {
            ((IResizableMatrix)this).Resize(this.RowCount, this.ColumnCount + 1);
        }

        void IResizableMatrix.AppendRows(Matrix values)
        {
            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("values");
            }

            if (values.ColumnCount != ColumnCount)
            {
                throw ExceptionHelper.ColumnDimensionsMustAgree("values");
            }

            int offset = RowCount;
            ((IResizableMatrix)this).Resize(RowCount + values.RowCount, ColumnCount);

            foreach (var comp in values.NonzeroComponents)
            {
                InsertElement(comp.Value, offset + comp.Row, comp.Column,
                    this.pointerE[comp.Column]);
            }
        }

        void IResizableMatrix.AppendColumns(Matrix values)
        {
            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("values");
            }

            if (values.RowCount != RowCount)
            {
                throw ExceptionHelper.DimensionsMustAgree("values");
            }

            int offset = ColumnCount;
            int newColumnCount = ColumnCount + values.ColumnCount;
            // A symmetric matrix must stay square, so it also gains rows.
            if (Structure == MatrixStructure.Symmetric)
            {
                ((IResizableMatrix)this).Resize(newColumnCount, newColumnCount);
            }
            else
            {
                ((IResizableMatrix)this).Resize(RowCount, newColumnCount);
            }

            foreach (var component in values.NonzeroComponents)
            {
                InsertElement(component.Value, component.Row, offset + component.Column,
                    this.pointerE[offset + component.Column]);
            }
        }

        void IResizableMatrix.InsertRow(int index, Vector values)
        {
            if (index < 0 || index > RowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("values");
            }

            if (values.Length != ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Column);
            }

            ((IResizableMatrix)this).Resize(RowCount + 1, ColumnCount);
            for (int j = 0; j < ColumnCount; j++)
            {
                int firstFree;
                // Rows at or above index shift up by one first, so the new entry's position,
                // firstFree2, is where rows were at or above index before the shift.
                TryGetValueIndex(index, j, out firstFree);
                int firstFree2 = firstFree;
                while (firstFree < this.pointerE[j])
                {
                    rows[firstFree]++;
                    firstFree++;
                }

                double v = values.GetValue(j);
                if (v != 0.0)
                {
                    InsertElement(v, index, j, firstFree2);
                }
            }
        }

        void IResizableMatrix.InsertColumn(int index, Vector values)
        {
            if (index < 0 || index > ColumnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("values");
            }

            if (values.Length != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Row);
            }

            ((IResizableMatrix)this).Resize(RowCount, ColumnCount + 1);
            // After the resize, the trailing columns' ranges move up one slot, leaving an empty
            // range at index. The new column's elements then find room through InsertElement.
            Array.Copy(this.pointerB, index, this.pointerB, index + 1, ColumnCount - index - 1);
            Array.Copy(this.pointerE, index, this.pointerE, index + 1, ColumnCount - index - 1);
            pointerE[index] = pointerB[index];
            foreach (IndexValuePair comp in values.NonzeroComponents)
            {
                InsertElement(comp.Value, comp.Index, index, pointerE[index]);
            }
        }

        void IResizableMatrix.InsertRows(int index, Matrix values)
        {
            if (index < 0 || index > RowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("values");
            }

            if (values.ColumnCount != ColumnCount)
            {
                throw ExceptionHelper.DimensionsMustAgree("values");
            }

            if (values.RowCount == 0)
            {
                return;
            }

            if (index == RowCount)
            {
                ((IResizableMatrix)this).AppendRows(values);
                return;
            }

            ((IResizableMatrix)this).Resize(RowCount + values.RowCount, ColumnCount);
            // Existing rows at or above index move up by the number of inserted rows before the
            // new values are set.
            for (int j = 0; j < ColumnCount; j++)
            {
                int x;
                TryGetValueIndex(index, j, out x);
                while (x < this.pointerE[j])
                {
                    rows[x] += values.RowCount;
                    x++;
                }
            }

            foreach (var comp in values.NonzeroComponents)
            {
                SetValue(comp.Value, index + comp.Row, comp.Column);
            }
        }

        void IResizableMatrix.InsertColumns(int index, Matrix values)
        {
            if (index < 0 || index > ColumnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("values");
            }

            if (values.RowCount != RowCount)
            {
                throw ExceptionHelper.DimensionsMustAgree("values");
            }

            if (values.ColumnCount == 0)
            {
                return;
            }

            if (index == ColumnCount)
            {
                ((IResizableMatrix)this).AppendColumns(values);
                return;
            }

            ((IResizableMatrix)this).Resize(RowCount, ColumnCount + values.ColumnCount);
            // Ranges for the trailing columns move up by the number of new columns. The new
            // columns get empty ranges at the start of the old column at index.
            Array.Copy(this.pointerB, index, this.pointerB, index + values.ColumnCount, ColumnCount - index - values.ColumnCount);
            Array.Copy(this.pointerE, index, this.pointerE, index + values.ColumnCount, ColumnCount - index - values.ColumnCount);
            pointerE[index] = pointerB[index];
            for (int i = 1; i < values.ColumnCount; i++)
            {
                pointerE[index + i] = pointerB[index + i] = pointerB[index];
            }

            foreach (var comp in values.NonzeroComponents)
            {
                InsertElement(comp.Value, comp.Row, index + comp.Column,
                    pointerE[index + comp.Column]);
            }
        }

        void IResizableMatrix.ReplaceRows(int index, int count, Matrix values)
        {
            if (index < 0 || index > RowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (count < 0 || index + count > RowCount)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // A null replacement means plain deletion.
            if (ReferenceEquals(values, null))
            {
                ((IResizableMatrix)this).DeleteRows(index, count);
                return;
            }

            if (values.ColumnCount != ColumnCount)
            {
                throw ExceptionHelper.DimensionsMustAgree("values");
            }

            if (count == 0)
            {
                ((IResizableMatrix)this).InsertRows(index, values);
                return;
            }

            ((IResizableMatrix)this).DeleteRows(index, count);
            ((IResizableMatrix)this).InsertRows(index, values);
        }

        void IResizableMatrix.ReplaceColumns(int index, int count, Matrix values)
        {
            if (index < 0 || index > ColumnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (count < 0 || index + count > ColumnCount)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            if (ReferenceEquals(values, null))
            {
                ((IResizableMatrix)this).DeleteColumns(index, count);
                return;
            }

            if (values.RowCount != RowCount)
            {
                throw ExceptionHelper.ColumnDimensionsMustAgree("values");
            }

            if (count == 0)
            {
                ((IResizableMatrix)this).InsertColumns(index, values);
                return;
            }

            ((IResizableMatrix)this).DeleteColumns(index, count);
            ((IResizableMatrix)this).InsertColumns(index, values);
        }
        #endregion

        /// <summary>
        /// Computes the column ordering to minimize fill-in of Cholesky and LU ordering.
        /// </summary>
        /// <returns>A <see cref="Permutation"/> object.</returns>
        public Permutation GetColumnOrdering()
        {
            // The work array is larger than the entry count, giving the ordering routine room for
            // its own elimination data.
            int[] xt = new int[2 * this.nonzeroCount + (this.nonzeroCount / 5) + ColumnCount];
            int[] pt = new int[ColumnCount + 1];

            // Copy the column pointers to a working Array to make sure we don't
            // disturb the structure of this matrix.
            int annz = 0;
            for (int j = 0; j < ColumnCount; j++)
            {
                int start = this.pointerB[j];
                int count = pointerE[j] - start;

                Array.Copy(rows, start, xt, annz, count);
                annz += count;

                pt[j + 1] = annz;
            }

            int[] order = new int[20];
            AMD amd = new AMD();
            amd.Compute(RowCount, ColumnCount, xt.Length, xt, pt, null, order);

            // Copy to the permutation
            int[] data = new int[ColumnCount];
            Array.Copy(pt, data, data.Length);

            return new Permutation(data);
        }

        internal Permutation GetOrderingPermutation()
        {
            // The column pattern is copied into a work array, so the matrix structure is not
            // disturbed.
            int[] xt = new int[2 * this.nonzeroCount + (this.nonzeroCount / 5) + ColumnCount];
            int[] pt = new int[ColumnCount + 1];

            // Copy the column pointers to a working Array to make sure we don't
            // disturb the structure of this matrix.
            int annz = 0;
            for (int j = 0; j < ColumnCount; j++)
            {
                int start = this.pointerB[j];
                int count = pointerE[j] - start;

                Array.Copy(rows, start, xt, annz, count);
                annz += count;

                pt[j + 1] = annz;
            }

            int[] order = new int[20];
            int[] pinv = new int[ColumnCount + 1];
            AMD amd = new AMD();
            amd.Compute(RowCount, xt, pt, pinv, null, order);

            // Copy to the permutation
            bool flag = true;
            // The last slot of pinv is extra, so it is not compared. An identity result is
            // returned as the identity permutation.
            for (int i = 0; i < pinv.Length - 1; i++)
            {
                if (pinv[i] != i)
                {
                    flag = false;
                    break;
                }
            }

            if (flag)
            {
                return new Permutation(ColumnCount);
            }

            Array.Resize(ref pinv, ColumnCount);
            return new Permutation(pinv);
        }

        /// <summary>
        /// Restores ascending rows in every column, which the searches and merges require.
        /// </summary>
        internal void Sort()
        {
            for (int i = 0; i < ColumnCount; i++)
            {
                int start = this.pointerB[i];
                int end = this.pointerE[i];

                int length = end - start;

                this.rows.QuickSortRows(values, start, length);
            }
        }

        /// <summary>
        /// Returns this thread's DFS buffers, reallocating them only when they are too small for
        /// rows. The marked array must be all false between calls, and Reach clears it before
        /// returning.
        /// </summary>
        private Tuple<int[], int[], bool[]> SetupReachTuple(int rows)
        {
            Tuple<int[], int[], bool[]> tuple;
            if (!reachTuple.IsValueCreated)
            {
                reachTuple.Value = tuple = new Tuple<int[], int[], bool[]>(
                    new int[rows], new int[rows], new bool[rows]);
            }
            else
            {
                if (reachTuple.Value.Item3.Length < rows)
                {
                    reachTuple.Value = tuple = new Tuple<int[], int[], bool[]>(
                        new int[rows], new int[rows], new bool[rows]);
                }
                else
                {
                    tuple = reachTuple.Value;
                }
            }

            return tuple;
        }

        // Computes by depth-first search the nodes reachable from the first j entries of xi
        // and stores them in stack, each node after all nodes reachable from it.
        // Returns the number of nodes found. Used by 'BoundedReach()'.
        private int Reach(int rows, int j, int[] xi, int[] stack)
        {
            int done = 0;
            int marker = 0;

            Tuple<int[], int[], bool[]> tuple = SetupReachTuple(rows);
            int[] pointers = tuple.Item1;
            int[] marks = tuple.Item2;
            bool[] marked = tuple.Item3;

            int[] linearValues = this.rows;
            int[] pointerBVals = this.pointerB;
            int[] pointerEVals = this.pointerE;

            // Iterative depth-first search. pointers and marks form an explicit stack of the
            // resume position and the parent node, so deep graphs cannot overflow the call stack.
            // A node is pushed to stack only after every node reachable from it, which gives a
            // topological order.
            for (int index = 0; index < j; index++)
            {
                int i = xi[index];
                if (marked[i])
                {
                    continue;
                }

                marked[i] = true;
                int cCount = pointerBVals[i];
                while (true)
                {
                    // Depth-first search from node i
                    int lastIndex = pointerEVals[i];
                    while (cCount < lastIndex)
                    {
                        int c = linearValues[cCount];
                        if (marked[c])
                        {
                            cCount++;
                        }
                        else
                        {
                            marked[c] = true;

                            // The current position is saved so the parent's scan resumes after
                            // this edge.
                            pointers[marker] = cCount;

                            cCount = pointerBVals[c];
                            marks[marker++] = i;
                            i = c;
                            lastIndex = pointerEVals[c];
                        }
                    }

                    stack[done++] = i;

                    if (marker == 0)
                    {
                        break;
                    }
                    else
                    {
                        // Return to the parent node
                        marker--;
                        i = marks[marker];
                        cCount = pointers[marker] + 1;
                    }
                }
            }

            // Clear the marks
            if (((long)8 * done) < rows)
            {
                for (int index = 0; index < done; index++)
                {
                    marked[stack[index]] = false;
                }
            }
            else
            {
                // Heuristic
                Array.Clear(marked, 0, marked.Length);
            }

            return done;
        }

        // Lx = b SOLVE
        //
        //    Solves Lx = b where x and b are dense vectors, L is unit lower tri
        private int SolveLowerTri(int top, int[] xi, double[] x)
        {
            int[] linearValues = this.rows;
            double[] linearX = values;

            // Nodes are processed from top - 1 down to 0, so every column is applied before the
            // columns it reaches.
            for (int xii = top - 1; xii >= 0; xii--)
            {
                // x(j) is nonzero
                int j = xi[xii];
                double lar = x[j];

                if (lar != 0.0)
                {
                    // xi[xii] is index j, find L(i,j) for all i
                    for (int k = pointerB[j]; k < pointerE[j]; k++)
                    {
                        // x(i) -= X(j) * X(i,j)
                        x[linearValues[k]] -= linearX[k] * lar;
                    }
                }
            }

            return top;
        }

        // Lx = b SOLVE
        //
        //    Solves Lx = b where x and b are dense vectors, L is lower tri
        //    with the diagonal stored first in each column
        private int SolveLowerTri2(int top, int[] xi, double[] x)
        {
            int[] linearValues = this.rows;
            double[] linearX = values;

            for (int xii = top - 1; xii >= 0; xii--)
            {
                // x(j) is nonzero
                int j = xi[xii];

                // x(j) /= L(j,j)
                int pt1 = this.pointerB[j];
                int pt2 = pointerE[j] - 1;
                x[j] /= linearX[pt1];
                double lar = x[j];
                for (int k = pt1 + 1; k < pt2 + 1; k++)
                {
                    // x(i) -= X(j) * X(i,j)
                    x[linearValues[k]] -= linearX[k] * lar;
                }
            }

            return top;
        }

        // Ux = b SOLVE
        //
        //    Solves Ux = b where x and b are dense vectors, U is upper tri
        //    with the diagonal stored last in each column
        private int SolveUpperTri(int top, int[] xi, double[] x)
        {
            int[] linearValues = this.rows;
            double[] linearX = values;

            for (int xii = top - 1; xii >= 0; xii--)
            {
                int j = xi[xii];
                int start = this.pointerB[j];
                // Requires the diagonal to be the last stored entry of each column, which
                // ascending rows give for an upper triangle.
                int diagonal = this.pointerE[j] - 1;

                // x(j) /= U(j,j)
                x[j] /= linearX[diagonal];
                double lar = x[j];
                for (int k = start; k < diagonal; k++)
                {
                    // x(i) -= X(j) * X(i,j)
                    x[linearValues[k]] -= linearX[k] * lar;
                }
            }

            return top;
        }

        private int WorkSolve(int top, int[] xi, double[] x)
        {
            // A unit diagonal uses the unit lower solve regardless of the triangle mode.
            if (this.DiagonalMode == MatrixDiagonal.NonUnitDiagonal)
            {
                if (this.TriangleMode == MatrixTriangle.Lower)
                {
                    return this.SolveLowerTri2(top, xi, x);
                }

                return this.SolveUpperTri(top, xi, x);
            }

            return this.SolveLowerTri(top, xi, x);
        }

        // Collects the nodes reachable from the nonzero entries of a vector in depth-first order.
        private void Sort(Vector vec, List<int> xi)
        {
            // Same search as Reach, but with growable stacks and freshly allocated marks, so it
            // has no per-thread state.
            int n = RowCount;
            int coln = ColumnCount;
            xi.Clear();

            GrowableStack<int> work = new GrowableStack<int>(coln);
            GrowableStack<int> param = new GrowableStack<int>(coln);
            bool[] marked = new bool[n];

            foreach (IndexValuePair thisPair in vec.NonzeroComponents)
            {
                if (marked[thisPair.Index])
                {
                    continue;
                }

                int node = thisPair.Index;

                marked[node] = true;

                int i1 = pointerB[node];
                while (true)
                {
                    // Begin DFS
                    int newtop = pointerE[node];
                    while (i1 < newtop)
                    {
                        int i2 = rows[i1];
                        if (marked[i2])
                        {
                            i1++;
                            continue;
                        }

                        param.Push(node);
                        work.Push(i1 + 1);

                        node = i2;
                        marked[node] = true;

                        i1 = pointerB[node];
                        newtop = pointerE[node];
                    }

                    xi.Add(node);
                    if (param.Count == 0)
                    {
                        break;
                    }

                    node = param.Pop();
                    i1 = work.Pop();
                }
            }
        }

        /// <summary>
        /// View of one matrix row that reads and writes the matrix directly. Every access searches
        /// each column, so whole-row operations cost about one search per column.
        /// </summary>
        private class RowView : Vector
        {
            private SparseCompressedColumnMatrix matrix;
            private int row;

            public RowView(SparseCompressedColumnMatrix matrix, int row)
                : base(matrix.ColumnCount)
            {
                this.matrix = matrix;
                this.row = row;
            }

            public override double GetValue(int index)
            {
                // Array.BinarySearch over the column's stored range relies on rows being
                // ascending. A negative result means the element is not stored.
                int position = Array.BinarySearch(this.matrix.rows, this.matrix.pointerB[index],
                    this.matrix.pointerE[index] - this.matrix.pointerB[index], this.row);
                if (position < 0)
                {
                    return 0;
                }

                return this.matrix.values[position];
            }

            public override void SetValue(double value, int index)
            {
                this.matrix.SparseSetValue(value, this.row, index);
            }

            public override double[] ToArray()
            {
                double[] result = new double[this.matrix.ColumnCount];
                for (int column = 0; column < result.Length; column++)
                {
                    int position;
                    if (this.matrix.TryGetValueIndex(this.row, column, out position))
                    {
                        result[column] = this.matrix.values[position];
                    }
                }

                return result;
            }

            public override bool IsSparse
            {
                get
                {
                    return true;
                }
            }

            public override int NonzeroCount
            {
                get
                {
                    int count = 0;
                    for (int column = 0; column < this.matrix.ColumnCount; column++)
                    {
                        int position;
                        if (this.matrix.TryGetValueIndex(this.row, column, out position))
                        {
                            count++;
                        }
                    }

                    return count;
                }
            }

            public override Vector CopyTo(Vector vector, int index)
            {
                if (ReferenceEquals(vector, null))
                {
                    throw new ArgumentNullException("vector");
                }

                if (index < 0)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                if (index + Length > vector.Length)
                {
                    throw Vector.VectorTooShortException("vector");
                }

                // The target range is zeroed first, because only the stored entries are written
                // afterwards.
                if (index == 0 && vector.Length == Length)
                {
                    vector.SetToZero();
                }
                else
                {
                    vector.GetSubvector(index, index + Length - 1).SetToZero();
                }

                for (int column = 0; column < this.matrix.ColumnCount; column++)
                {
                    int position;
                    if (this.matrix.TryGetValueIndex(this.row, column, out position))
                    {
                        vector.SetValue(this.matrix.values[position], index + column);
                    }
                }

                return vector;
            }

            public override SparseVector ToSparseVector()
            {
                List<int> indexes = new List<int>();
                List<double> components = new List<double>();
                for (int column = 0; column < this.matrix.ColumnCount; column++)
                {
                    int position;
                    if (this.matrix.TryGetValueIndex(this.row, column, out position))
                    {
                        indexes.Add(column);
                        components.Add(this.matrix.values[position]);
                    }
                }

                return Vector.CreateSparse(this.matrix.ColumnCount, indexes.ToArray(), components.ToArray());
            }

            public override Vector MultiplyInPlace(double factor)
            {
                if (factor != 1)
                {
                    for (int column = 0; column < this.matrix.ColumnCount; column++)
                    {
                        int position;
                        if (this.matrix.TryGetValueIndex(this.row, column, out position))
                        {
                            this.matrix.values[position] *= factor;
                        }
                    }
                }

                return this;
            }

            public override double DotProduct(Vector vector)
            {
                if (ReferenceEquals(vector, null))
                {
                    throw new ArgumentNullException("vector");
                }

                if (Length != vector.Length)
                {
                    ThrowHelper.ThrowLengthsMustBeEqual("vector");
                }

                double sum = 0;
                for (int column = 0; column < this.matrix.ColumnCount; column++)
                {
                    int position;
                    if (this.matrix.TryGetValueIndex(this.row, column, out position))
                    {
                        sum += this.matrix.values[position] * vector.GetValue(column);
                    }
                }

                return sum;
            }

            protected override double NormInternal(int order)
            {
                switch (order)
                {
                    case 0:
                        return Length;
                    case 1:
                        double sum = 0;
                        for (int column = 0; column < this.matrix.ColumnCount; column++)
                        {
                            int position;
                            if (this.matrix.TryGetValueIndex(this.row, column, out position))
                            {
                                sum += Math.Abs(this.matrix.values[position]);
                            }
                        }

                        return sum;
                    case 2:
                        double sumOfSquares = 0;
                        for (int column = 0; column < this.matrix.ColumnCount; column++)
                        {
                            int position;
                            if (this.matrix.TryGetValueIndex(this.row, column, out position))
                            {
                                double value = this.matrix.values[position];
                                sumOfSquares += value * value;
                            }
                        }

                        return Math.Sqrt(sumOfSquares);
                    default:
                        double sumOfPowers = 0;
                        for (int column = 0; column < this.matrix.ColumnCount; column++)
                        {
                            int position;
                            if (this.matrix.TryGetValueIndex(this.row, column, out position))
                            {
                                sumOfPowers += Elementary.Pow(Math.Abs(this.matrix.values[position]), order);
                            }
                        }

                        return Math.Pow(sumOfPowers, 1.0 / order);
                }
            }

            protected override double NormInternal(double order)
            {
                double sum = 0;
                for (int column = 0; column < this.matrix.ColumnCount; column++)
                {
                    int position;
                    if (this.matrix.TryGetValueIndex(this.row, column, out position))
                    {
                        sum += Math.Pow(Math.Abs(this.matrix.values[position]), order);
                    }
                }

                return Math.Pow(sum, 1.0 / order);
            }

            public override IEnumerable<IndexValuePair> NonzeroComponents
            {
                get
                {
                    int columnCount = this.matrix.ColumnCount;
                    int currentRow = this.row;
                    for (int column = 0; column < columnCount; column++)
                    {
                        int position;
                        if (!this.matrix.TryGetValueIndex(currentRow, column, out position))
                        {
                            continue;
                        }

                        double value = this.matrix.values[position];
                        // Explicitly stored zeros are skipped.
                        if (value == 0)
                        {
                            continue;
                        }

                        yield return new IndexValuePair(column, value);
                    }
                }
            }

            internal IEnumerable<IndexValuePair> GetNonzeroComponents(int start, int end)
            {
                int currentRow = this.row;
                for (int column = start; column < end; column++)
                {
                    int position;
                    if (!this.matrix.TryGetValueIndex(currentRow, column, out position))
                    {
                        continue;
                    }

                    double value = this.matrix.values[position];
                    if (value == 0)
                    {
                        continue;
                    }

                    yield return new IndexValuePair(column, value);
                }
            }
        }

        /// <summary>
        /// View of one column that reads and writes the matrix storage directly. Insertions
        /// elsewhere can move the column, so pointers are reread on every call. count is a cached
        /// entry count that NonzeroCount refreshes.
        /// </summary>
        [DebuggerTypeProxy(typeof(Vector.VectorDebugView))]
        private sealed class ColumnView : Vector, SortableVector<double>, IDenseArrayOperations
        {
            private SparseCompressedColumnMatrix matrix;
            private int column;
            private int count;

            public ColumnView(SparseCompressedColumnMatrix matrix, int column)
                : base(matrix.RowCount)
            {
                this.matrix = matrix;
                this.column = column;
                this.count = this.matrix.pointerE[column] - this.matrix.pointerB[column];
            }

            private ArraySlice<double> ValueSlice
            {
                get
                {
                    return new ArraySlice<double>(this.matrix.values, this.matrix.pointerB[this.column], 1);
                }
            }

            public override double GetValue(int index)
            {
                int position;
                if (this.matrix.rows.TryFindArrayPosition(this.matrix.pointerB[this.column],
                    this.matrix.pointerE[this.column] - this.matrix.pointerB[this.column], index, out position))
                {
                    return this.matrix.values[position];
                }

                return 0;
            }

            public override void SetValue(double value, int index)
            {
                this.matrix.SparseSetValue(value, index, this.column);
            }

            internal void DivideComponent(int row, double divisor)
            {
                int position;
                if (this.matrix.rows.TryFindArrayPosition(this.matrix.pointerB[this.column],
                    this.matrix.pointerE[this.column] - this.matrix.pointerB[this.column], row, out position))
                {
                    this.matrix.values[position] /= divisor;
                    return;
                }

                // A missing entry is zero. Only a zero divisor changes it, giving NaN from 0 / 0,
                // which is inserted at the miss position.
                if (divisor == 0)
                {
                    this.matrix.InsertElement(double.NaN, row, this.column, position);
                }
            }

            public override Vector SetValue(double value)
            {
                // Setting the whole column to zero just empties its range, and the slots join its
                // gap. Any other value is written element by element.
                if (value == 0)
                {
                    this.count -= this.matrix.pointerE[this.column] - this.matrix.pointerB[this.column];
                    this.matrix.nonzeroCount -= this.matrix.pointerE[this.column] - this.matrix.pointerB[this.column];
                    this.matrix.pointerE[this.column] = this.matrix.pointerB[this.column];
                }
                else
                {
                    for (int i = 0; i < Length; i++)
                    {
                        SetValue(value, i);
                    }
                }

                return this;
            }

            public override double[] ToArray()
            {
                double[] result = new double[this.matrix.RowCount];
                int start = this.matrix.pointerB[this.column];
                int end = this.matrix.pointerE[this.column];
                for (int i = start; i < end; i++)
                {
                    result[this.matrix.rows[i]] = this.matrix.values[i];
                }

                return result;
            }

            public override bool IsSparse
            {
                get
                {
                    return true;
                }
            }

            public override int NonzeroCount
            {
                get
                {
                    return this.count = this.matrix.pointerE[this.column] - this.matrix.pointerB[this.column];
                }
            }

            public override Vector CopyTo(Vector vector, int index)
            {
                if (ReferenceEquals(vector, null))
                {
                    throw new ArgumentNullException("vector");
                }

                if (index < 0)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                if (index + Length > vector.Length)
                {
                    throw Vector.VectorTooShortException("vector");
                }

                if (index == 0 && vector.Length == Length)
                {
                    vector.SetToZero();
                }
                else
                {
                    vector.GetSubvector(index, index + Length - 1).SetToZero();
                }

                int position = this.matrix.pointerB[this.column] - 1;
                int end = this.matrix.pointerE[this.column];
                while (++position < end)
                {
                    vector.SetValue(this.matrix.values[position], this.matrix.rows[position] + index);
                }

                return vector;
            }

            public override Vector Clone(CloningMethod method)
            {
                int start = this.matrix.pointerB[this.column];
                int[] indexes = new int[NonzeroCount];
                Array.Copy(this.matrix.rows, start, indexes, 0, NonzeroCount);
                double[] components = new double[NonzeroCount];
                Array.Copy(this.matrix.values, start, components, 0, NonzeroCount);
                return Vector.CreateSparse(Length, indexes, components);
            }

            public override SparseVector ToSparseVector()
            {
                int[] indexes = new int[NonzeroCount];
                for (int i = 0; i < indexes.Length; i++)
                {
                    indexes[i] = this.matrix.rows[this.matrix.pointerB[this.column] + i];
                }

                double[] components = new double[NonzeroCount];
                Array.Copy(this.matrix.values, this.matrix.pointerB[this.column], components, 0, components.Length);
                return Vector.CreateSparse(Length, indexes, components);
            }

            /// <summary>
            /// Row indexes are remapped, then the column is re-sorted so that rows stay ascending.
            /// </summary>
            public override void Permute(Permutation permutation, bool inverse)
            {
                if (permutation == null)
                {
                    return;
                }

                int start = this.matrix.pointerB[this.column];
                int end = this.matrix.pointerE[this.column];
                if (end == start)
                {
                    return;
                }

                int[] rowsArray = this.matrix.rows;
                if (inverse)
                {
                    for (int i = start; i < end; i++)
                    {
                        rowsArray[i] = permutation.Inverse(rowsArray[i]);
                    }
                }
                else
                {
                    for (int i = start; i < end; i++)
                    {
                        rowsArray[i] = permutation[rowsArray[i]];
                    }
                }

                rowsArray.QuickSortRows(this.matrix.values, start, end - start);
            }

            public override Vector MultiplyInPlace(double factor)
            {
                int start = this.matrix.pointerB[this.column];
                int length = this.matrix.pointerE[this.column] - start;
                if (Length > 0)
                {
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(length, factor,
                        new ArraySlice<double>(this.matrix.values, start));
                }

                return this;
            }

            public override double DotProduct(Vector vector)
            {
                if (ReferenceEquals(vector, null))
                {
                    throw new ArgumentNullException("vector");
                }

                if (Length != vector.Length)
                {
                    ThrowHelper.ThrowLengthsMustBeEqual("vector");
                }

                int start = this.matrix.pointerB[this.column];
                int end = this.matrix.pointerE[this.column];
                int[] rowsArray = this.matrix.rows;
                double[] valuesArray = this.matrix.values;
                switch (end - start)
                {
                    case 0:
                        return 0;
                    // A single stored entry needs one lookup, and no merge or dense path.
                    case 1:
                        return valuesArray[start] * vector.GetValue(rowsArray[start]);
                    default:
                        // Two sortable vectors are combined by merging their sorted indexes.
                        SortableVector<double> sortable = vector as SortableVector<double>;
                        if (!ReferenceEquals(sortable, null))
                        {
                            return SortableVectorOperations.DotProduct(this, sortable);
                        }

                        DenseVector dense = vector as DenseVector;
                        if (!ReferenceEquals(dense, null) && dense.StorageOffset == 0 && dense.StorageIncrement == 1)
                        {
                            double sum = 0;
                            double[] denseArray = dense.StorageArray;
                            for (int i = start; i < end; i++)
                            {
                                sum += valuesArray[i] * denseArray[rowsArray[i]];
                            }

                            return sum;
                        }

                        if (vector.IsSparse)
                        {
                            if (vector.NonzeroCount == 0)
                            {
                                return 0;
                            }

                            return this.SparseDotProduct(vector);
                        }

                        double result = 0;
                        for (int i = start; i < end; i++)
                        {
                            result += valuesArray[i] * vector.GetValue(rowsArray[i]);
                        }

                        return result;
                }
            }

            public override double DotProduct(DenseVector vector)
            {
                if (ReferenceEquals(vector, null))
                {
                    throw new ArgumentNullException("vector");
                }

                if (Length != vector.Length)
                {
                    ThrowHelper.ThrowLengthsMustBeEqual("vector");
                }

                SparseCompressedColumnMatrix owner = this.matrix;
                int start = owner.pointerB[this.column];
                int end = owner.pointerE[this.column];
                if (start == end)
                {
                    return 0;
                }

                ArraySlice<double> storage = vector.Storage;
                int[] rowsArray = owner.rows;
                double[] valuesArray = owner.values;
                double[] vectorArray = storage.Values;
                double sum = 0;
                if (storage.Offset == 0 && storage.Stride == 1)
                {
                    for (; start < end; start++)
                    {
                        sum += valuesArray[start] * vectorArray[rowsArray[start]];
                    }

                    return sum;
                }

                int offset = storage.Offset;
                int stride = storage.Stride;
                for (; start < end; start++)
                {
                    sum += valuesArray[start] * vectorArray[offset + stride * rowsArray[start]];
                }

                return sum;
            }

            /// <summary>
            /// Merge of the column's ascending rows with the vector's nonzero indexes. It requires
            /// at least one stored entry, which DotProduct guarantees by calling it only for two or
            /// more. The merge stops as soon as the column is exhausted.
            /// </summary>
            private double SparseDotProduct(Vector vector)
            {
                int[] rowsArray = this.matrix.rows;
                double[] valuesArray = this.matrix.values;
                int position = this.matrix.pointerB[this.column];
                int end = this.matrix.pointerE[this.column];
                int row = rowsArray[position];
                double sum = 0;
                foreach (IndexValuePair pair in vector.NonzeroComponents)
                {
                    int index = pair.Index;
                    if (index < row)
                    {
                        continue;
                    }

                    while (row < index)
                    {
                        position++;
                        if (position == end)
                        {
                            return sum;
                        }

                        row = rowsArray[position];
                    }

                    if (row == index)
                    {
                        sum += valuesArray[position++] * pair.Value;
                        if (position == end)
                        {
                            return sum;
                        }

                        row = rowsArray[position];
                    }
                }

                return sum;
            }

            protected override double NormInternal(int order)
            {
                int start = this.matrix.pointerB[this.column];
                int length = this.matrix.pointerE[this.column] - start;
                switch (order)
                {
                    case 0:
                        return length;
                    case 1:
                        return CoreImplementations.LinearAlgebra.OneNorm(length, ValueSlice);
                    case 2:
                        return CoreImplementations.LinearAlgebra.TwoNorm(length, ValueSlice);
                    default:
                        double sum = 0;
                        for (int i = 0; i < length; i++)
                        {
                            sum += Elementary.Pow(Math.Abs(this.matrix.values[start + i]), order);
                        }

                        return Math.Pow(sum, 1.0 / order);
                }
            }

            protected override double NormInternal(double order)
            {
                int start = this.matrix.pointerB[this.column];
                int length = this.matrix.pointerE[this.column] - start;
                double sum = 0;
                for (int i = 0; i < length; i++)
                {
                    sum += Math.Pow(Math.Abs(this.matrix.values[start + i]), order);
                }

                return Math.Pow(sum, 1.0 / order);
            }

            public override Vector ElementwiseDivideInPlace(Vector vector)
            {
                if (ReferenceEquals(vector, null))
                {
                    throw new ArgumentNullException("vector");
                }

                if (Length != vector.Length)
                {
                    ThrowHelper.ThrowLengthsMustBeEqual("vector");
                }

                int start = this.matrix.pointerB[this.column];
                int end = this.matrix.pointerE[this.column];
                int[] rowsArray = this.matrix.rows;
                double[] valuesArray = this.matrix.values;
                for (int i = start; i < end; i++)
                {
                    valuesArray[i] /= vector.GetValue(rowsArray[i]);
                }

                return this;
            }

            public override Vector ElementwiseMultiplyInPlace(Vector vector)
            {
                if (ReferenceEquals(vector, null))
                {
                    throw new ArgumentNullException("vector");
                }

                if (Length != vector.Length)
                {
                    ThrowHelper.ThrowLengthsMustBeEqual("vector");
                }

                int removed = 0;
                int start = this.matrix.pointerB[this.column];
                int end = this.matrix.pointerE[this.column];
                int[] rowsArray = this.matrix.rows;
                double[] valuesArray = this.matrix.values;
                // Entries whose factor is zero are removed rather than kept as zeros. Kept entries
                // slide down, and the freed slots join the column's gap.
                for (int i = start; i < end; i++)
                {
                    double factor = vector.GetValue(rowsArray[i]);
                    if (factor == 0)
                    {
                        removed++;
                    }
                    else
                    {
                        valuesArray[i - removed] = valuesArray[i] * factor;
                        rowsArray[i - removed] = rowsArray[i];
                    }
                }

                this.matrix.pointerE[this.column] -= removed;
                this.matrix.nonzeroCount -= removed;
                return this;
            }

            public override IEnumerable<IndexValuePair> NonzeroComponents
            {
                get
                {
                    int start = this.matrix.pointerB[this.column];
                    int end = this.matrix.pointerE[this.column];
                    double[] valuesArray = this.matrix.values;
                    int[] rowsArray = this.matrix.rows;
                    for (int i = start; i < end; i++)
                    {
                        double value = valuesArray[i];
                        if (value == 0)
                        {
                            continue;
                        }

                        yield return new IndexValuePair(rowsArray[i], value);
                    }
                }
            }

            /// <summary>
            /// Exposes the column's rows and values in place, without copying, for sorting and
            /// merging.
            /// </summary>
            ArraySplice<double> SortableVector<double>.GetSortingKeys()
            {
                SparseCompressedColumnMatrix owner = this.matrix;
                int start = owner.pointerB[this.column];
                return new ArraySplice<double>(owner.pointerE[this.column] - start,
                    new Array1D<int>(owner.rows, start), owner.values);
            }

            public override DenseVector AddTo(DenseVector vector, double factor)
            {
                int start = this.matrix.pointerB[this.column];
                int end = this.matrix.pointerE[this.column];
                double[] valuesArray = this.matrix.values;
                double[] target = vector.StorageArray;
                int[] rowsArray = this.matrix.rows;
                // A dense target with offset 0 and stride 1 is indexed directly by row. Otherwise
                // each row is mapped through the offset and increment.
                if (vector.StorageOffset == 0 && vector.StorageIncrement == 1)
                {
                    if (factor == 1)
                    {
                        for (int i = start; i < end; i++)
                        {
                            target[rowsArray[i]] += valuesArray[i];
                        }

                        return vector;
                    }

                    for (int i = start; i < end; i++)
                    {
                        target[rowsArray[i]] += factor * valuesArray[i];
                    }

                    return vector;
                }

                int offset = vector.StorageOffset;
                int increment = vector.StorageIncrement;
                for (int i = start; i < end; i++)
                {
                    target[offset + increment * rowsArray[i]] += factor * valuesArray[i];
                }

                return vector;
            }

            void IDenseArrayOperations.AddScaledTo(double[] array, double factor)
            {
                int start = this.matrix.pointerB[this.column];
                int end = this.matrix.pointerE[this.column];
                double[] valuesArray = this.matrix.values;
                int[] rowsArray = this.matrix.rows;
                for (int i = start; i < end; i++)
                {
                    array[rowsArray[i]] += factor * valuesArray[i];
                }
            }

            double IDenseArrayOperations.DotProduct(double[] array)
            {
                int start = this.matrix.pointerB[this.column];
                int end = this.matrix.pointerE[this.column];
                double[] valuesArray = this.matrix.values;
                int[] rowsArray = this.matrix.rows;
                double sum = 0;
                for (int i = start; i < end; i++)
                {
                    sum += array[rowsArray[i]] * valuesArray[i];
                }

                return sum;
            }
        }
    }
}
