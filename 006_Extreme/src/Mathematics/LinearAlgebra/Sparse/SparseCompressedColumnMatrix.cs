using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace Extreme.Mathematics.LinearAlgebra.Sparse
{
    /// <summary>
    /// Represents a sparse matrix with the compressed column storage scheme.
    /// </summary>
    [Serializable]
    public sealed class SparseCompressedColumnMatrix : SparseMatrix, ISerializable,
        IResizableMatrix
    {
        #region Instance fields

        /// <summary>
        /// All four arrays are one-based: a column's entries occupy values and rows from
        /// pointerB[j]-1 up to, but not including, pointerE[j]-1. rows holds the row index plus
        /// one, and within a column the entries stay sorted by row.
        /// </summary>
        double[] values;
        int[] rows;
        /// <summary>
        /// pointerB has columnCount+1 slots. The last slot holds the storage capacity plus one and
        /// marks the end of usable space, so the free gap after the last column is
        /// pointerB[columnCount] - pointerE[columnCount-1].
        /// </summary>
        int[] pointerB;
        /// <summary>
        /// A column may end before the next one starts. The slack between pointerE[j] and
        /// pointerB[j+1] is free space that InsertValueAt can hand to a neighbour without moving
        /// every column.
        /// </summary>
        int[] pointerE;

        /// <summary>
        /// Retrieves the index of the specified row and column.
        /// </summary>
        /// <param name="row">
        /// The zero-based row index.
        /// </param>
        /// <param name="column">
        /// The zero-based column index.
        /// </param>
        /// <param name="indexIndex">
        /// If the function returns true, the index of the element in 
        /// the index array. If the function returns false, the index
        /// where an element with the specified indexes would have
        /// been located. If the indexIndex is within the array bounds,
        /// The index given indexIndex is rows[indexIndex].
        /// </param>
        /// <returns>
        /// True, if an entry for the specified indexes exist; otherwise false.
        /// </returns>
        private bool TryFindIndex(int row, int column, out int indexIndex)
        {
            // Stored row indexes are one-based, so the search key is shifted to match them.
            row++;

            // start and length are zero-based positions inside values and rows. For example,
            // pointerB = 4 and pointerE = 7 give start 3 and length 3.
            int start = pointerB[column] - 1;
            int length = pointerE[column] - 1 - start;
            indexIndex = start;

            int row1;
            switch (length)
            {
                // An empty column: the insertion point is the column start.
                case 0:
                    return false;
                // Short columns are handled directly. The binary search below needs at least three
                // entries so it can bracket the key between low and high.
                case 1:
                    row1 = rows[start];
                    if (row1 == row) return true;
                    else if (row1 < row) indexIndex = start + 1;
                    return false;
                case 2:
                    row1 = rows[start];
                    if (row1 == row) return true;
                    else if (row1 < row)
                    {
                        indexIndex = start + 1;
                        row1 = rows[start + 1];
                        if (row1 == row) return true;
                        else if (row1 < row) indexIndex = start + 2;
                    }
                    return false;
                // Binary search keeps the invariant rows[start+low] <= key <= rows[start+high] (in
                // one-based rows) until low and high are adjacent. The two cases left are then
                // checked by hand.
                default:
                    int low = 0;
                    int high = length - 1;

                    while (high - low > 1)
                    {
                        int mid = (low + high) / 2;
                        int row2 = rows[start + mid];
                        if (row2 < row) low = mid;
                        else if (row2 > row) high = mid;
                        else
                        {
                            indexIndex = start + mid;
                            return true;
                        }
                    }
                    // Unless one of the checks below moves it, the insertion point stays at low,
                    // so a key smaller than every stored row ends up at the column start.
                    indexIndex = start + low;

                    row1 = rows[start + low];
                    if (row1 == row) return true;
                    else if (row1 < row)
                    {
                        // The key lies above low, so the candidate is low+1. If it is also greater
                        // than that entry, the insertion point is low+2, which may equal the
                        // column end.
                        indexIndex = start + low + 1;
                        row1 = rows[indexIndex];
                        if (row1 == row) return true;
                        else if (row1 < row) indexIndex = start + low + 2;
                    }
                    return false;
            }
        }

        /// <summary>
        /// Makes room for at least the specified number of nonzero entries.
        /// </summary>
        /// <param name="capacity">
        /// The minimum required capacity.
        /// </param>
        public void Reserve(int capacity)
        {
            // Growth only. A request within the current capacity leaves the arrays alone, even if
            // it is smaller.
            if (capacity <= this.values.Length) return;

            // Grows to at least 1.5 times the current size plus a small constant, so that repeated
            // single insertions take amortized constant time. For example, a length of 20 grows to
            // 3 * (1 + 10) = 33.
            capacity = Math.Max(3 * (1 + this.values.Length / 2), capacity);
            // The capacity never needs to exceed the number of cells. The product is taken in long
            // arithmetic so that large dimensions do not overflow int.
            capacity = (int)Math.Min((long)capacity, ((long)this.rowCount * (long)this.columnCount));
            
            double[] newValues = new double[capacity];
            Array.Copy(this.values, newValues, this.values.Length);
            this.values = newValues;

            int[] newIndexes = new int[capacity];
            Array.Copy(this.rows, newIndexes, this.rows.Length);
            this.rows = newIndexes;

            // The new tail space after the last column becomes free. Moving the end marker is what
            // lets InsertValueAt find it as slack.
            this.pointerB[columnCount] = capacity + 1;
        }

        /// <summary>
        /// Inserts an entry at the specified index index.
        /// </summary>
        /// <param name="value">
        /// The value of the entry.
        /// </param>
        /// <param name="row">
        /// The zero-based row.
        /// </param>
        /// <param name="column">
        /// The zero-based column.
        /// </param>
        /// <param name="indexIndex">
        /// The one-based index of the element that was not found when a previous
        /// lookup for the indexes was performed.
        /// </param>
        private void InsertValueAt(double value, int row, int column, int indexIndex)
        {
            // Converts to the one-based row stored in rows.
            row++;

            // Zero values are never stored by this path, so setting an absent cell to zero leaves
            // storage untouched.
            if (value == 0) return;

            int start = pointerB[column] - 1;
            // The insertion point is turned into an offset within the column, because the shifts
            // below may move the whole column.
            indexIndex -= start;
            int end = pointerE[column] - 1;
            // This is done before the slack search, so that the enlarged tail counts as free space
            // after the last column.
            Reserve(NonzeroCount + 1);
            // Scans right for the first column that has slack after it. Every column passed over
            // is packed against its neighbour and has to move along with the gap.
            int neighborIndex = column;

            // pointerB[columnCount] is the end marker, so reaching neighborIndex == columnCount
            // means only the tail gap was examined and it had no room.
            while (neighborIndex < columnCount && pointerB[neighborIndex + 1] == pointerE[neighborIndex])
                neighborIndex++;

            // If the column already has slack directly after it, nothing moves and the entry goes
            // in place.
            if (neighborIndex != column)
            {
                if (neighborIndex < columnCount)
                {
                    // Takes half of the free gap, rounded up, so the columns on either side of it
                    // keep some room for later insertions. A gap of 5 yields 3 and a gap of 1
                    // yields 1.
                    int space = (1 + pointerB[neighborIndex + 1] - pointerE[neighborIndex]) / 2;
                    // The shift is capped so that no column is given room for more entries than it
                    // has rows.
                    space = Math.Min(rowCount - (end - start), space);

                    // Everything from the next column up to the end of the column that owns the
                    // gap moves right by space. Array.Copy handles the overlapping ranges
                    // correctly.
                    int srcStart = pointerB[column + 1] - 1;
                    int length = pointerE[neighborIndex] - 1 - srcStart;
                    if (length > 0)
                    {
                        Array.Copy(values, srcStart, values, srcStart + space, length);
                        Array.Copy(rows, srcStart, rows, srcStart + space, length);
                    }

                    // The pointers of every shifted column move with its data. Column j's own
                    // start stays put, so its free space grows at the end.
                    for (int i = column + 1; i <= neighborIndex; i++)
                    {
                        pointerB[i]+= space; 
                        pointerE[i]+= space;
                    }
                }
                else
                {
                    // No slack to the right: searches left for a column followed by a gap, then
                    // shifts the block from that column through this one leftwards.
                    int neighborIndex2 = column;

                    while (neighborIndex2 > 0 && pointerB[neighborIndex2] == pointerE[neighborIndex2 - 1])
                        neighborIndex2--;

                    if (neighborIndex2 > 0)
                    {
                        // The same half-the-gap rule, applied to the gap before neighborIndex2.
                        int space = (1 + pointerB[neighborIndex2] - pointerE[neighborIndex2 - 1]) / 2;
                        space = Math.Min(rowCount - (end - start), space);

                        int srcStart = pointerB[neighborIndex2] - 1;
                        int length = pointerE[column] - 1 - srcStart;

                        // The copy runs through the end of this column, so this column's own
                        // entries shift left as well.
                        Array.Copy(values, srcStart, values, srcStart - space, length);
                        Array.Copy(rows, srcStart, rows, srcStart - space, length);

                        for (int i = neighborIndex2; i <= column; i++)
                        {
                            pointerB[i] -= space;
                            pointerE[i] -= space;
                        }
                        // end was computed before the shift and has to follow the column down.
                        end -= space;
                    }
                    else
                    {
                        // Reserve has just guaranteed at least one free slot somewhere, so failing
                        // to find any space means the pointer arrays are inconsistent.
                        ThrowException.InvalidOperation
                            ("Internal error. Unable to locate free space even though it must exist.");
                    }
                }
            }

            // The insertion point is made absolute again against the column start, which may have
            // moved.
            indexIndex += pointerB[column] - 1;

            // Entries above the insertion point shift up by one to keep rows sorted. The slot at
            // end is free because of the slack created above.
            if (end > indexIndex)
            {
                Array.Copy(values, indexIndex, values, indexIndex + 1, end - indexIndex);
                Array.Copy(rows, indexIndex, rows, indexIndex + 1, end - indexIndex);
            }
            values[indexIndex] = value;
            rows[indexIndex] = row;
            IncrementNonzeroCount(1);
            // Only the end pointer moves. The next column's start is unchanged because the new
            // entry consumed slack.
            pointerE[column]++;
        }

        /// <summary>
        /// Removes the element at the specified index.
        /// </summary>
        /// <param name="column">
        /// The column from which to remove the element.
        /// </param>
        /// <param name="indexIndex">
        /// The index index of the element to remove.
        /// </param>
        private void RemoveAt(int column, int indexIndex)
        {
            // indexIndex is a zero-based storage position. The end shrinks first so that length
            // counts only the entries after the removed one.
            pointerE[column]--;

            int length = pointerE[column] - 1 - indexIndex;
            // Closes the hole, leaving the freed slot as slack at the column end instead of
            // compacting the whole matrix.
            Array.Copy(values, indexIndex + 1, values, indexIndex, length);
            Array.Copy(rows, indexIndex + 1, rows, indexIndex, length);
            IncrementNonzeroCount(-1);
        }

        /// <summary>
        /// Allocates storage space for the provided number of nonzero elements.
        /// </summary>
        /// <param name="count">
        /// The number of nonzero elements to allocate storage space for.
        /// </param>
        private void Allocate(int count)
        {
            this.values = new double[count];
            this.rows = new int[count];
            this.pointerB = new int[this.columnCount + 1];
            this.pointerE = new int[this.columnCount];

            // For example, count 10 and 4 columns give a fraction of 2.5 and one-based starts 1,
            // 3, 6 and 8, with the end marker at 11.
            double fraction = count * (1 / (1d * this.columnCount));
            for (int i = 0; i < this.columnCount; i++)
            {
                // Every column starts empty: its end equals its start.
                this.pointerB[i] = this.pointerE[i] = 1 + (int)(i * fraction);
            }
            this.pointerB[this.columnCount] = count + 1;
        }


        /// <summary>
        /// Creates a sparse compressed column matrix from a matrix.
        /// </summary>
        /// <param name="matrix">
        /// The matrix to convert.
        /// </param>
        /// <returns>
        /// A sparse compressed column matrix with the same components
        /// as the matrix.
        /// </returns>
        public static SparseCompressedColumnMatrix FromMatrix(Matrix matrix)
        {
            SparseCompressedColumnMatrix sparse = new SparseCompressedColumnMatrix
                (matrix.rowCount, matrix.columnCount, 20);

            foreach (RowColumnValueTriplet triplet in matrix.NonzeroComponents)
            {
                // Each entry is placed at the current end of its column. Rows therefore stay
                // sorted only if NonzeroComponents yields the entries of each column in increasing
                // row order.
                sparse.InsertValueAt(triplet.Value, triplet.Row, 
                    triplet.Column, sparse.pointerE[triplet.Column] - 1);
            }

            return sparse;
        }

        #endregion // Instance fields

        #region Constructors

        /// <summary>
        /// Constructs a new sparse compressed column matrix
        /// with the specified dimensions.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows in the matrix being created.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns in the matrix being created.
        /// </param>
        public SparseCompressedColumnMatrix(int rowCount, int columnCount)
            : this(rowCount, columnCount, Math.Min(rowCount, columnCount))
        {
        }

        /// <summary>
        /// Constructs a new general matrix with the specified dimensions.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows in the matrix being created.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns in the matrix being created.
        /// </param>
        /// <param name="nonzeroCount">
        /// The number of nonzero elements the matrix is expected
        /// to contain.
        /// </param>
        public SparseCompressedColumnMatrix(int rowCount, int columnCount, int nonzeroCount)
            : base(rowCount, columnCount, MatrixStructure.General,
                MatrixTriangleMode.Both, MatrixDiagonalMode.NonUnitDiagonal)
        {
            // A negative count is rejected before the product cap below is applied.
            if (nonzeroCount < 0)
                ThrowException.ArgumentOutOfRange("nonzeroCount");

            // No more slots than cells are ever allocated.
            nonzeroCount = (int)Math.Min((long)nonzeroCount, (long)rowCount * (long)columnCount);
            Allocate(nonzeroCount);
        }

        /// <summary>
        /// Constructs a new general matrix with the specified dimensions.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows in the matrix being created.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns in the matrix being created.
        /// </param>
        /// <param name="fillFactor">
        /// The expected percentage of elements being non-zero. The 
        /// argument must be greater than 0 and less than or equal to 1.
        /// </param>
        public SparseCompressedColumnMatrix(int rowCount, int columnCount, double fillFactor)
            : base (rowCount, columnCount, MatrixStructure.General,
            MatrixTriangleMode.Both, MatrixDiagonalMode.NonUnitDiagonal)
        {
            // fillFactor must lie in (0, 1]. Zero, negatives and values above 1 are rejected.
            if (fillFactor <= 0 || fillFactor > 1)
                ThrowException.ArgumentOutOfRange("fillFactor");

            Allocate(Math.Min(1, (int)(columnCount * (rowCount * fillFactor))));
        }

        /// <summary>
        /// This constructor is used by other constructors and subclasses
        /// to initiate a matrix before specifying the vector.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows in the matrix being created.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns in the matrix being created.
        /// </param>
        private SparseCompressedColumnMatrix(int rowCount, int columnCount, MatrixStructure structure,
            MatrixTriangleMode triangleMode, MatrixDiagonalMode diagonalMode)
            :
            base(rowCount, columnCount, structure, triangleMode, diagonalMode)
        {           
        }

        /// <summary>
        /// Constructs a new general matrix with the specified dimensions.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows in the matrix being created.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns in the matrix being created.
        /// </param>
        /// <param name="rowIndexes">
        /// The zero-based row indexes.
        /// </param>
        /// <param name="columnIndexes">
        /// The zero-based column indexes.
        /// </param>
        /// <param name="values">
        /// The element values.
        /// </param>
        public SparseCompressedColumnMatrix(int rowCount, int columnCount, int[] rowIndexes,
            int[] columnIndexes, double[] values)
            : this(rowCount, columnCount, Vector.SafeArrayLength(rowIndexes))
        {
            if (rowIndexes == null)
                ThrowException.ArgumentNull("rowIndexes");
            if (columnIndexes == null)
                ThrowException.ArgumentNull("columnIndexes");
            if (values == null)
                ThrowException.ArgumentNull("values");
            if (values.Length != rowIndexes.Length)
                ThrowException.LengthMismatch("values", "rowIndexes");
            if (values.Length != columnIndexes.Length)
                ThrowException.LengthMismatch("values", "columnIndexes");

            // Each index pair is range-checked before it is stored, so an out-of-range triplet
            // throws partway through and leaves earlier entries already added.
            for (int i = 0; i < values.Length; i++)
            {
                int row = rowIndexes[i];
                if (row < 0 || row >= this.rowCount)
                    throw Messages.ElementOutOfRangeException("rowIndexes");
                int column = columnIndexes[i];
                if (column < 0 || column >= this.columnCount)
                    throw Messages.ElementOutOfRangeException("columnIndexes");

                // Duplicate coordinates are summed rather than replaced, because AddAt accumulates
                // into an existing entry.
                AddAt(rowIndexes[i], columnIndexes[i], values[i]);
            }
        }

        #endregion // Constructors

        #region Deserialization constructor

        /// <summary>
        /// Restores the four arrays as they were saved, gaps included. The key names have to match
        /// GetObjectData.
        /// </summary>
        private SparseCompressedColumnMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                ThrowException.ArgumentNull("info");

            this.values = (double[])info.GetValue("values", typeof(double[]));
            this.pointerB = (int[])info.GetValue("pointerB", typeof(int[]));
            this.pointerE = (int[])info.GetValue("pointerE", typeof(int[]));
            this.rows = (int[])info.GetValue("rowIndexes", typeof(int[]));
            
            // The nonzero count is rebuilt from the column lengths instead of being read from the
            // stream, so it always agrees with the pointers.
            for (int i = 0; i < this.pointerE.Length; i++)
                IncrementNonzeroCount(this.pointerE[i] - this.pointerB[i]);
        }

        #endregion // Deserialization constructor

        #region Public properties

        /// <summary>
        /// Gets a value indicating whether the matrix is upper triangular.
        /// </summary>
        /// <remarks>
        /// This property returns true if the matrix is upper triangular. The diagonal
        /// is considered a part o the triangle, so a diagonal matrix is both upper triangular
        /// and lower triangular.
        /// </remarks>
        public override bool IsUpperTriangular
        {
            get
            {
                // A matrix declared upper triangular answers true without looking at storage, even
                // if entries below the diagonal are stored.
                if (Structure == MatrixStructure.Triangular && TriangleMode == MatrixTriangleMode.Upper)
                    return true;

                for (int j = 0; j < columnCount; j++)
                {
                    int start = this.pointerB[j] - 1;
                    int end = this.pointerE[j] - 1;
                    // Walks each column from the bottom, where the largest rows are. Explicitly
                    // stored zeros below the diagonal do not count.
                    while (--end >= start)
                        if (this.rows[end] - 1 > j && this.values[end] != 0)
                            return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is lower triangular.
        /// </summary>
        /// <remarks>
        /// This property returns true if the matrix is lower triangular. The diagonal
        /// is considered a part o the triangle, so a diagonal matrix is both upper triangular
        /// and lower triangular.
        /// </remarks>
        public override bool IsLowerTriangular
        {
            get
            {
                // A matrix declared lower triangular answers true without inspecting storage.
                if (Structure == MatrixStructure.Triangular && TriangleMode == MatrixTriangleMode.Lower)
                    return true;

                for (int j = 0; j < columnCount; j++)
                {
                    int start = this.pointerB[j] - 1;
                    int end = this.pointerE[j] - 1;
                    // rows is one-based, so rows[i] <= j means zero-based row < j, a cell strictly
                    // above the diagonal. Stored zeros there are ignored.
                    for (int i = start; i < end; i++)
                        if (this.rows[i] <= j && this.values[i] != 0)
                            return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the matrix is symmetrical.
        /// </summary>
        /// <remarks>
        /// This property returns true if the matrix is symmetrical. A setter can
        /// be used only if <see cref="Structure"/> is <see cref="MatrixStructure.General"/>.
        /// </remarks>
        /// <cref>RectangularMatrix.IsSymmetrical</cref>
        public override bool IsSymmetrical
        {
            get
            {
                // The declared structure is trusted for Symmetric. Any structure other than
                // General or Symmetric reports false even when square.
                if (this.Structure == MatrixStructure.Symmetric)
                    return true;

                if (rowCount != columnCount)
                    return false;

                if (this.Structure == MatrixStructure.General)
                {
                    for (int j = 0; j < this.columnCount; j++)
                    {
                        int start = this.pointerB[j] - 1;
                        int end = this.pointerE[j] - 1;
                        for (int i = start; i < end; i++)
                        {
                            // Compares each stored (row, j) with the mirrored (j, row). An entry
                            // whose mirror is absent is therefore compared with zero.
                            if (this.values[i] != SparseGetValue(j, this.rows[i] - 1))
                                return false;
                        }
                    }
                    return true;
                }
                return false;
            }
        }

        #endregion // Public properties

        #region Public methods

        /// <summary>
        /// Gets the value of the component at the specified index.
        /// </summary>
        /// <param name="row">
        /// The zero-based row index.
        /// </param>
        /// <param name="column">
        /// The zero-based column index.
        /// </param>
        /// <returns>
        /// The value of the component at the specified indexes.
        /// </returns>
        protected override double SparseGetValue(int row, int column)
        {
            int indexIndex;
            // Cells with no stored entry read as zero.
            if (TryFindIndex(row, column, out indexIndex))
                return this.values[indexIndex];
            else
                return 0;
        }

        /// <summary>
        /// Sets the value of the component at the specified index.
        /// </summary>
        /// <param name="value">
        /// The new value of the component.
        /// </param>
        /// <param name="row">
        /// The zero-based row index.
        /// </param>
        /// <param name="column">
        /// The zero-based column index.
        /// </param>
        protected override void SparseSetValue(double value, int row, int column)
        {
            int indexIndex;
            // On a miss, indexIndex is already the sorted insertion point, so InsertValueAt can
            // skip a second search.
            if (TryFindIndex(row, column, out indexIndex))
            {
                // Writing zero to a stored cell removes the entry instead of storing an explicit
                // zero.
                if (value == 0)
                {
                    RemoveAt(column, indexIndex);
                }
                else
                {
                    this.values[indexIndex] = value;
                }
            }
            else 
            {
                InsertValueAt(value, row, column, indexIndex);
            }
        }

        /// <summary>
        /// Compacts the sparse matrix so that the vector that holds matrix elements has
        /// as many elements as there are nonzero elements in the matrix.
        /// </summary>
        /// <remarks>
        /// This function only compacts storage. It does not remove explicitly zero entries.
        /// As a matter of fact, it is likely to return a matrix with more explicitly stored
        /// zeroes, because consecutive storage is ensured for elements at the same row.
        /// </remarks>
        public void Compact()
        {
            // Storage already holds exactly the nonzero count, so there is no slack to remove.
            if (NonzeroCount == values.Length)
                return;

            double[] newValues = new double[NonzeroCount];
            int[] newIndexes = new int[NonzeroCount];
            // A one-based running offset. Each column is packed right after the previous one, in
            // column order.
            int offset = 1;

            for (int i = 0; i < columnCount; i++)
            {
                int length = pointerE[i] - pointerB[i];
                Array.Copy(values, pointerB[i] - 1, newValues, offset - 1, length);
                Array.Copy(rows, pointerB[i] - 1, newIndexes, offset - 1, length);
                pointerB[i] = offset;
                pointerE[i] = offset + length;
                offset+= length;
            }
            values = newValues;
            rows = newIndexes;
            // There is no tail slack after compaction, so the next insertion has to call Reserve
            // before it finds room.
            pointerB[columnCount] = newValues.Length + 1;
        }

        /// <summary>
        /// Gets one of the columns of the matrix as a new sparse vector.
        /// </summary>
        /// <param name="column">
        /// The zero-based index of the column to get.
        /// </param>
        /// <param name="startRow">
        /// The zero-based index of the first row, inclusive.
        /// </param>
        /// <param name="endRow">
        /// The zero-based index of the last row, inclusive.
        /// </param>
        /// <param name="rowStride">
        /// The stride within the column.
        /// </param>
        /// <returns>
        /// A new sparse vector containing the column.
        /// </returns>
        public override Vector GetColumn(int column, int startRow, int endRow, int rowStride)
        {
            if (column < 0 || column >= columnCount)
                ThrowException.ArgumentOutOfRange("column");
            // The pair startRow = 0, endRow = -1 is accepted as a special case even when it is out
            // of range, and is passed on unchanged to the base class.
            if ((startRow < 0 || startRow >= rowCount) && 
                (startRow != 0 || endRow != -1))
                ThrowException.ArgumentOutOfRange("startRow");
            if ((endRow < 0 || endRow >= rowCount) &&
                (startRow != 0 || endRow != -1))
                ThrowException.ArgumentOutOfRange("endRow");

            // Only the full, unit-stride column of a General matrix gets a live view over this
            // storage. Writes through that view change the matrix.
            if (startRow == 0 && endRow == rowCount - 1 && rowStride == 1 &&
                Structure == MatrixStructure.General)
                return new PrivateCompressedSparseColumnVector(this, column);
            else
                return base.GetColumn(column, startRow, endRow, rowStride);
        }

        /// <summary>
        /// Gets one of the rows of the matrix as a new sparse vector.
        /// </summary>
        /// <param name="row">
        /// The zero-based index of the row to get.
        /// </param>
        /// <param name="startColumn">
        /// The zero-based index of the first column, inclusive.
        /// </param>
        /// <param name="endColumn">
        /// The zero-based index of the last column, inclusive.
        /// </param>
        /// <param name="columnStride">
        /// The stride within the row.
        /// </param>
        /// <returns>
        /// A new sparse vector containing the row.
        /// </returns>
        public override Vector GetRow(int row, int startColumn, int endColumn, int columnStride)
        {
            if (row < 0 || row >= rowCount)
                ThrowException.ArgumentOutOfRange("row");
            if ((startColumn < 0 || startColumn >= columnCount) && 
                    (startColumn != 0 || endColumn != -1))
                ThrowException.ArgumentOutOfRange("startColumn");
            if ((endColumn < 0 || endColumn >= columnCount) &&
                    (startColumn != 0 || endColumn != -1))
                ThrowException.ArgumentOutOfRange("endColumn");

            // Only the full, unit-stride row of a General matrix gets a live view. Each access to
            // it searches every column, so it costs more than a column view.
            if (startColumn == 0 && endColumn == columnCount - 1 && columnStride == 1 &&
                    Structure == MatrixStructure.General)
                return new PrivateCompressedSparseRowVector(this, row);
            else
                return base.GetRow(row, startColumn, endColumn, columnStride);
        }

        /// <summary>
        /// Adds to the result vector the product of the matrix times the
        /// specified vector.
        /// </summary>
        /// <remarks>
        /// The computed product is multiplied by alpha and added to the result
        /// vector previously multiplied by beta. The sum is retained in the result
        /// vector.
        /// </remarks>
        /// <param name="alpha">
        /// A scalar factor multiplied by the result of the multiplication.
        /// </param>
        /// <param name="vector">
        /// The vector to multiply with.
        /// </param>
        /// <param name="trans">
        /// Specifies whether the matrix should be transposed before the operation.
        /// </param>
        /// <param name="beta">
        /// A scalar factor multiplied by the initial content of the vector.
        /// </param>
        /// <param name="resultVector">
        /// The resulting vector.
        /// </param>
        /// <returns>
        /// The result vector.
        /// </returns>
        public override GeneralVector AddProductToVector(double alpha, Vector vector,
            TransposeOperation trans, double beta, GeneralVector resultVector)
        {
            // Dimensions are checked before any conversion, so a mismatched vector throws without
            // being copied.
            this.ValidateAddProductToVector(vector, trans, resultVector);

            // The kernel needs dense strided data. Any other vector type is converted to a
            // GeneralVector first.
            GeneralVector generalVector = vector as GeneralVector;
            if (null == generalVector)
                generalVector = vector.ToGeneralVector();

            // The kernel receives the raw one-based arrays, including any slack between columns,
            // together with the declared structure, triangle and diagonal modes.
            Kernel.Sparse.Dcscmv(trans, rowCount, columnCount, alpha, Structure,
                TriangleMode, DiagonalMode, values, rows, pointerB, pointerE,
                generalVector.data, generalVector.offset, generalVector.stride, 
                beta, resultVector.data, resultVector.offset, resultVector.stride);

            return resultVector;
        }

        /// <summary>
        /// Returns the specified product of the matrix.
        /// </summary>
        public override Matrix Multiply(MatrixOperationSide side, TransposeOperation transposeA,
            TransposeOperation transposeB, Matrix matrix)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            // Sparse operand: the product is built column by column into a new sparse matrix.
            if (matrix.IsSparse)
            {
                // A left product is rewritten as the other matrix multiplying this one from the
                // right, with the transpose flags swapped to match.
                if (side == MatrixOperationSide.Left)
                    return matrix.Multiply(MatrixOperationSide.Right, transposeB, transposeA, this);
                ValidateMultiply(transposeA, transposeB, matrix);
                // This cast returns null for sparse types other than this one. The code below
                // dereferences sparseRight without checking.
                SparseCompressedColumnMatrix sparseRight = matrix as SparseCompressedColumnMatrix;

                if (transposeA == TransposeOperation.None
                    || transposeA == TransposeOperation.Conjugate
                        || transposeB == TransposeOperation.None
                        || transposeB == TransposeOperation.Conjugate)
                {
                    // we don't want to transpose the right matrix, so we transpose
                    // the left matrix and compute instead the transpose of the product
                    // which is BT*AT where BT is the left matrix and AT is the right matrix
                    // (after the operations have been taken into accout here)
                    if (transposeB == TransposeOperation.Transpose
                        || transposeB == TransposeOperation.ConjugateTranspose)
                        sparseRight = (SparseCompressedColumnMatrix)sparseRight.Transpose();

                    // rows and inners are the dimensions of op(this): the result's row count and
                    // the length of a column of the right operand.
                    int rows = this.rowCount, inners = this.columnCount;
                    if (transposeA == TransposeOperation.Transpose
                        || transposeA == TransposeOperation.ConjugateTranspose)
                    {
                        inners = this.rowCount;
                        rows = this.columnCount;
                    }
                    SparseCompressedColumnMatrix result =
                        new SparseCompressedColumnMatrix(rows, sparseRight.columnCount);
                    // These dense work buffers are reused for every column, so a product costs
                    // O(rows + inners) extra memory rather than a dense matrix.
                    double[] rightColumn = new double[inners];
                    double[] resultColumn = new double[rows];

                    for (int j = 0; j < sparseRight.columnCount; j++)
                    {
                        int start = sparseRight.pointerB[j] - 1;
                        int length = sparseRight.pointerE[j] - 1 - start;
                        if (length != 0)
                        {
                            // Scatters one sparse column of the right operand into the dense
                            // buffer. The stored rows are one-based.
                            for (int i = 0; i < length; i++)
                                rightColumn[sparseRight.rows[start + i] - 1] = sparseRight.values[start + i];

                            // Multiplies op(this) by that column. beta = 0 makes the kernel
                            // overwrite resultColumn instead of accumulating into it.
                            Kernel.Sparse.Dcscmv(transposeA, this.rowCount, this.columnCount, 1,
                                this.Structure, this.TriangleMode, this.DiagonalMode,
                                this.values, this.rows, this.pointerB, this.pointerE,
                                rightColumn, 0, 1, 0, resultColumn, 0, 1);

                            // Clear rightColumn
                            for (int i = 0; i < length; i++)
                                rightColumn[sparseRight.rows[start + i] - 1] = 0;

                            // Only nonzero results are inserted. A product that cancels to exactly
                            // zero leaves no entry.
                            for (int i = 0; i < rows; i++)
                            {
                                if (resultColumn[i] != 0)
                                    result.InsertEntry(resultColumn[i], i, j);
                            }
                        }
                    }
                    return result;
                }
                else
                {
                    // Both operands are transposed: (A^T)(B^T) = (B A)^T, so each column of this
                    // matrix times the right operand gives a row of the result.
                    SparseCompressedColumnMatrix result =
                        new SparseCompressedColumnMatrix(this.columnCount, sparseRight.rowCount);

                    // We want to transpose both matrices. In this case we don't need to transpose
                    // the result. We transpose only the right matrix and compute
                    // AT*BT = (B*A)T.
                    double[] leftColumn = new double[this.rowCount];
                    // Each pass yields a product vector of length sparseRight.rowCount, which
                    // becomes row j of the result.
                    double[] resultColumn = new double[sparseRight.rowCount];

                    for (int j = 0; j < this.columnCount; j++)
                    {
                        int start = this.pointerB[j] - 1;
                        int length = this.pointerE[j] - 1 - start;
                        if (length != 0)
                        {
                            // Scatters column j of this matrix into a dense buffer. After the
                            // product, only the touched slots are cleared.
                            for (int i = 0; i < length; i++)
                                leftColumn[this.rows[start + i] - 1] = this.values[start + i];

                            Kernel.Sparse.Dcscmv(TransposeOperation.None, sparseRight.rowCount,
                                sparseRight.columnCount, 1,
                                sparseRight.Structure, sparseRight.TriangleMode, sparseRight.DiagonalMode,
                                sparseRight.values, sparseRight.rows, sparseRight.pointerB, sparseRight.pointerE,
                                leftColumn, 0, 1, 0, resultColumn, 0, 1);

                            // Clear leftColumn
                            for (int i = 0; i < length; i++)
                                leftColumn[this.rows[start + i] - 1] = 0;

                            for (int i = 0; i < sparseRight.rowCount; i++)
                            {
                                // Entries are written transposed, at (j, i), so the result needs
                                // no separate transpose step.
                                if (resultColumn[i] != 0)
                                    result.InsertEntry(resultColumn[i], j, i);
                            }
                        }
                    }
                    return result;
                }
            }

            // Dense right operand: handed to the dense-matrix kernel in one call.
            if (side == MatrixOperationSide.Right)
            {
                ValidateMultiply(transposeA, transposeB, matrix);

                GeneralMatrix result;
                if (transposeB == TransposeOperation.None ||
                    transposeB == TransposeOperation.Conjugate)
                {
                    if (transposeA == TransposeOperation.None ||
                        transposeA == TransposeOperation.Conjugate)
                        result = new GeneralMatrix(rowCount, matrix.columnCount);
                    else
                        result = new GeneralMatrix(columnCount, matrix.columnCount);

                    // The kernel reads B column-major. A row-major or non-general operand is
                    // copied into a fresh column-major GeneralMatrix.
                    GeneralMatrix rNg = matrix as GeneralMatrix;

                    if (rNg == null || rNg.ElementOrder == MatrixElementOrder.RowMajor)
                        rNg = matrix.ToGeneralMatrix();

                    Kernel.Sparse.Dcscmm(transposeA, rowCount, matrix.columnCount, columnCount, 1.0,
                        Structure, TriangleMode, DiagonalMode, 
                        values, rows, pointerB, pointerE,
                        rNg.data, rNg.offset, rNg.stride, 0.0, result.data, result.offset, result.stride);
                }
                else
                {
                    if (transposeA == TransposeOperation.None ||
                        transposeA == TransposeOperation.Conjugate)
                        result = new GeneralMatrix(rowCount, matrix.rowCount);
                    else
                        result = new GeneralMatrix(columnCount, matrix.rowCount);

                    GeneralMatrix rNg = matrix as GeneralMatrix;

                    // For a transposed B the kernel is given B^T explicitly. A column-major or
                    // non-general operand is transposed and copied.
                    if (rNg == null || rNg.ElementOrder == MatrixElementOrder.ColumnMajor)
                        rNg = matrix.Transpose().ToGeneralMatrix();

                    Kernel.Sparse.Dcscmm(transposeA, rowCount, matrix.rowCount, columnCount, 1.0,
                        Structure, TriangleMode, DiagonalMode, values, rows, pointerB, pointerE,
                        rNg.data, rNg.offset, rNg.stride, 0.0, result.data, result.offset, result.stride);
                }
                return result;

            }
            else
            {
                // Dense left operand: the result is built one column or row at a time, each
                // through that matrix's vector product.
                matrix.ValidateMultiply(transposeB, transposeA, this);

                GeneralMatrix result;

                if (transposeA == TransposeOperation.None ||
                    transposeA == TransposeOperation.Conjugate)
                {
                    if (transposeB == TransposeOperation.None ||
                        transposeB == TransposeOperation.Conjugate)
                    {
                        // For the plain case, column j of the result is matrix times column j of
                        // this matrix.
                        result = new GeneralMatrix(matrix.rowCount, columnCount);
                        int j = 0;
                        foreach (GeneralVector column in result.Columns)
                        {
                            Vector factor = this.GetColumn(j++);
                            matrix.AddProductToVector(1.0, factor, TransposeOperation.None, 0.0, column);
                        }
                    }
                    else
                    {
                        result = new GeneralMatrix(matrix.columnCount, columnCount);
                        int j = 0;
                        foreach (GeneralVector column in result.Columns)
                        {
                            Vector factor = this.GetColumn(j++);
                            matrix.AddProductToVector(1.0, factor, TransposeOperation.Transpose, 0.0, column);
                        }
                    }
                }
                else
                {
                    if (transposeB == TransposeOperation.None ||
                        transposeB == TransposeOperation.Conjugate)
                    {
                        // Row i of the result is this matrix applied to row i of the dense
                        // operand, using this matrix's own vector kernel.
                        result = new GeneralMatrix(matrix.rowCount, rowCount);
                        int i = 0;
                        foreach (GeneralVector row in result.Rows)
                        {
                            Vector factor = matrix.GetRow(i++);
                            this.AddProductToVector(1.0, factor, TransposeOperation.None, 0.0, row);
                        }
                    }
                    else
                    {
                        result = new GeneralMatrix(matrix.columnCount, rowCount);
                        int i = 0;
                        foreach (GeneralVector row in result.Rows)
                        {
                            Vector factor = matrix.GetColumn(i++);
                            this.AddProductToVector(1.0, factor, TransposeOperation.None, 0.0, row);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Computes the componentwise multiplication of the matrix with the
        /// specified matrix.
        /// </summary>
        /// <param name="matrix">
        /// The matrix whose components to multiple with.
        /// </param>
        /// <returns>
        /// The matrix itself (not a copy)
        /// </returns>
        public override Matrix ComponentwiseMultiply(Matrix matrix)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            if (rowCount != matrix.rowCount)
                throw Matrix.RowMismatchException("matrix");
            if (columnCount != matrix.columnCount)
                throw Matrix.ColumnMismatchException("matrix");

            // Only stored entries are scaled. Absent cells stay zero whatever the other matrix
            // holds there.
            for (int j = 0; j < this.columnCount; j++)
            {
                int start = this.pointerB[j] - 1;
                int end = this.pointerE[j] - 1;

                for (int i = start; i < end; i++)
                {
                    this.values[i] *= matrix.GetValue(this.rows[i] - 1, j);
                }
            }
            return this;
        }

        /// <summary>
        /// Divides the components of the specified matrix into the components 
        /// of this matrix.
        /// </summary>
        /// <param name="matrix">
        /// The matrix whose components to divide with.
        /// </param>
        /// <returns>
        /// The matrix itself (not a copy)
        /// </returns>
        public override Matrix ComponentwiseDivide(Matrix matrix)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            if (rowCount != matrix.rowCount)
                throw Matrix.RowMismatchException("matrix");
            if (columnCount != matrix.columnCount)
                throw Matrix.ColumnMismatchException("matrix");


            // Division has to visit absent cells too, because 0/0 gives NaN. A dense divisor is
            // read cell by cell; a sparse one is merged along its column.
            SparseCompressedColumnMatrix sparseRight = matrix as SparseCompressedColumnMatrix;
            if (sparseRight == null)
            {
                for (int j = 0; j < this.columnCount; j++)
                {
                    int start = this.pointerB[j] - 1;
                    int end = this.pointerE[j] - 1;
                    int i = 0;
                    // nonzeroIndex is the zero-based row of the next stored entry in this column,
                    // or rowCount when the column is empty.
                    int nonzeroIndex = (start == end) ? this.rowCount : this.rows[start] - 1;

                    for (; i < this.rowCount; i++)
                    {
                        double right = matrix.GetValue(i, j);

                        // A stored entry is divided in place, and the cursor then moves to the
                        // next stored row.
                        if (i == nonzeroIndex)
                        {
                            this.values[start] /= right;
                            start++;

                            if (start < end)
                                nonzeroIndex = this.rows[start] - 1;
                            else
                                nonzeroIndex = -1;
                        }
                        else if (right == 0 || double.IsNaN(right))
                        {
                            // The cursor is saved relative to the column start because InsertEntry
                            // may move the column. It is then rebuilt from the new pointers.
                            int startIndex = start - this.pointerB[j];
                            this.InsertEntry(Double.NaN, i, j);
                            start = this.pointerB[j] + startIndex;
                            end = this.pointerE[j] - 1;
                            start++;
                        }
                    }
                }
            }
            else
            {
                for (int j = 0; j < this.columnCount; j++)
                {
                    int start = this.pointerB[j] - 1;
                    int end = this.pointerE[j] - 1;
                    int i = 0;
                    int nonzeroIndex = (start == end) ? this.rowCount : this.rows[start] - 1;
                    // Parallel cursors over the divisor's column. rightNonzeroIndex is rowCount
                    // when the divisor column has no more entries.
                    int rightStart = sparseRight.pointerB[j] - 1;
                    int rightEnd = sparseRight.pointerE[j] - 1;
                    int rightNonzeroIndex = (rightStart == rightEnd) ? this.rowCount : sparseRight.rows[rightStart] - 1;

                    for (; i < this.rowCount; i++)
                    {
                        // This matrix has no entry at row i, so its value is zero.
                        if (i < nonzeroIndex)
                        {
                            // The divisor is absent too: 0/0 at this cell is stored as NaN.
                            if (i < rightNonzeroIndex)
                            {
                                int startIndex = start - this.pointerB[j];
                                this.InsertEntry(Double.NaN, i, j);
                                start = this.pointerB[j] + startIndex + 1;
                                end = this.pointerE[j] - 1;
                            }
                            else
                            {
                                // The divisor has an entry here: 0 divided by it is NaN only when
                                // it is zero or NaN.
                                double right = sparseRight.values[rightStart];
                                if (right == 0 || double.IsNaN(right))
                                {
                                    int startIndex = start - this.pointerB[j];
                                    this.InsertEntry(Double.NaN, i, j);
                                    start = this.pointerB[j] + startIndex + 1;
                                    end = this.pointerE[j] - 1;
                                }
                                rightStart++;

                                if (rightStart < rightEnd)
                                    rightNonzeroIndex = sparseRight.rows[rightStart] - 1;
                                else
                                    rightNonzeroIndex = rowCount;

                            }
                        }
                        else
                        {
                            double left = this.values[start];
                            // This matrix has an entry but the divisor is absent (zero): the
                            // result is signed infinity, or NaN for a stored zero.
                            if (i < rightNonzeroIndex)
                            {
                                if (left > 0)
                                    this.values[start] = double.PositiveInfinity;
                                else if (left < 0)
                                    this.values[start] = double.NegativeInfinity;
                                else
                                    this.values[start] = double.NaN;
                            }
                            else
                            {
                                this.values[start] /= sparseRight.values[rightStart];
                                rightStart++;

                                if (rightStart < rightEnd)
                                    rightNonzeroIndex = sparseRight.rows[rightStart] - 1;
                                else
                                    rightNonzeroIndex = rowCount;

                            }
                            start++;

                            if (start < end)
                                nonzeroIndex = this.rows[start] - 1;
                            else
                                nonzeroIndex = rowCount;

                        }
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Gets a value indicating the order used to store matrix elements.
        /// </summary>
        /// <remarks>
        /// The element order affects performance of certain algorithms. Algorithms 
        /// that work frequently with rows should prefer row-major order. Operations
        /// that access columns more frequently than rows should prefer column-major
        /// order.
        /// </remarks>
        public override MatrixElementOrder ElementOrder
        {
            // Column storage always reports column-major order.
            get { return MatrixElementOrder.ColumnMajor; }
        }

        /// <summary>
        /// Returns the nonzero components as an array, rows and column indexes.
        /// </summary>
        /// <param name="rows">
        /// On return, contains the indexes of the rows the components belong to.
        /// </param>
        /// <param name="columns">
        /// On return, contains the indexes of the columns the components 
        /// belong to.
        /// </param>
        /// <returns>
        /// An array of nonzero components.
        /// </returns>
        public override double[] GetNonzeroComponents(out int[] rows, out int[] columns)
        {
            // The arrays are sized by the nonzero count and filled in column-major order, with
            // rows converted back to zero-based.
            int count = NonzeroCount;
            double[] values = new double[count];
            rows = new int[count];
            columns = new int[count];
            int index = 0;
            for (int j = 0; j < columnCount; j++)
            {
                int start = this.pointerB[j] - 1;
                int end = this.pointerE[j] - 1;
                for (int i = start; i < end; i++)
                {
                    values[index] = this.values[i];
                    // Stored rows are one-based. This output is zero-based.
                    rows[index] = this.rows[i] - 1;
                    columns[index] = j;
                    index++;
                }
            }
            return values;
        }

        /// <summary>
        /// Gets the components of the matrix in the order specified.
        /// </summary>
        /// <param name="elementOrder">
        /// The order in which to return the elements.
        /// </param>
        /// <returns>
        /// An array containing the elements.
        /// </returns>
        public override double[] GetComponents(MatrixElementOrder elementOrder)
        {
            // Dense output of rowCount × columnCount. Absent cells stay zero.
            double[] result = new double[columnCount * rowCount];

            if (Structure == MatrixStructure.General)
            {
                for (int j = 0; j < this.columnCount; j++)
                {
                    int start = this.pointerB[j] - 1;
                    int end = this.pointerE[j] - 1;
                    for (int i = start; i < end; i++)
                    {
                        int row = this.rows[i] - 1;

                        // Row-major index is column + columnCount·row. Column-major is row +
                        // rowCount·column. For a 3×4 matrix, cell (1,2) is at 6 and at 7
                        // respectively.
                        if (elementOrder == MatrixElementOrder.RowMajor)
                            result[j + columnCount * row] = this.values[i];
                        else
                            result[row + rowCount * j] = this.values[i];
                    }
                }
            }
            else if (Structure == MatrixStructure.Diagonal)
            {
                // A Diagonal structure shows only stored entries on the diagonal. Off-diagonal
                // storage is ignored.
                for (int j = 0; j < this.columnCount; j++)
                {
                    int start = this.pointerB[j] - 1;
                    int end = this.pointerE[j] - 1;
                    for (int i = start; i < end; i++)
                    {
                        int row = this.rows[i] - 1;
                        if (row == j)
                        {

                            if (elementOrder == MatrixElementOrder.RowMajor)
                                result[j + columnCount * row] = this.values[i];
                            else
                                result[row + rowCount * j] = this.values[i];
                        }
                    }
                }
            }
            else if (Structure == MatrixStructure.Triangular)
            {
                for (int j = 0; j < this.columnCount; j++)
                {
                    int start = this.pointerB[j] - 1;
                    int end = this.pointerE[j] - 1;
                    for (int i = start; i < end; i++)
                    {
                        int row = this.rows[i] - 1;

                        // Only proceed if we are in the right triangle
                        if (row == j || !((row < j) ^ (TriangleMode == MatrixTriangleMode.Upper)))
                        {
                            // Only proceed if the diagonal is non-unit or this is not the
                            // diagonal
                            if (row != j || DiagonalMode != MatrixDiagonalMode.UnitDiagonal)
                            {
                                if (elementOrder == MatrixElementOrder.RowMajor)
                                    result[j + columnCount * row] = this.values[i];
                                else
                                    result[row + rowCount * j] = this.values[i];
                            }
                        }
                    }

                    // A unit diagonal is written as ones whatever is stored there.
                    if (DiagonalMode == MatrixDiagonalMode.UnitDiagonal)
                    {
                        if (elementOrder == MatrixElementOrder.RowMajor)
                            result[j + columnCount * j] = 1;
                        else
                            result[j + rowCount * j] = 1;
                    }
                }
            }
            else
                return base.GetComponents(elementOrder);

            return result;
        }
        
        /// <summary>
        /// Returns a value indicating whether the component
        /// at the specified row and column can be assigned a
        /// new value.
        /// </summary>
        /// <param name="row">
        /// The zero-based row index.
        /// </param>
        /// <param name="column">
        /// The zero-based column index.
        /// </param>
        /// <returns>
        /// True if the component is writable; otherwise false.
        /// </returns>
        public override bool IsComponentWritable(int row, int column)
        {
            return true;
        }


        /// <summary>
        /// Multiplies every component by the specified factor.
        /// </summary>
        /// <param name="factor">
        /// The factor to multiply the components of the matrix with.
        /// </param>
        /// <returns>
        /// The matrix (not a copy).
        /// </returns>
        public override Matrix Multiply(double factor)
        {
            // Only stored entries are scaled, so a factor of 0 leaves explicit zero entries in
            // storage.
            for (int j = 0; j < this.columnCount; j++)
            {
                int start = this.pointerB[j] - 1;
                int end = this.pointerE[j] - 1;
                for (int i = start; i < end; i++)
                {
                    this.values[i] *= factor;
                }
            }
            return this;
        }

        /// <summary>
        /// Returns the transpose of the matrix.
        /// </summary>
        /// <returns>
        /// The transpose of the matrix as a new matrix.
        /// </returns>
        public override Matrix Transpose()
        {
            // The constructor's capacity allocation is immediately replaced below by exact-size
            // arrays with no slack.
            SparseCompressedColumnMatrix result = new SparseCompressedColumnMatrix
                (columnCount, rowCount, elementCount);

            // This is a counting-sort transpose. The first pass counts entries per row, the prefix
            // sums give each new column's start, and the second pass fills them.
            int[] rowCounts = new int[rowCount];
            result.values = new double[elementCount];
            result.rows = new int[elementCount];
            result.pointerB = new int[rowCount + 1];
            result.pointerE = new int[rowCount];
            result.elementCount = elementCount;

            for (int j = 0; j < this.columnCount; j++)
            {
                int start = this.pointerB[j] - 1;
                int end = this.pointerE[j] - 1;
                for (int i = start; i < end; i++)
                {
                    // rowCounts[r] becomes the length of column r in the result.
                    rowCounts[this.rows[i] - 1]++;
                }
            }

            result.pointerB[0] = 1;
            result.pointerE[0] = 1;
            for (int i = 0; i < rowCount; i++)
            {
                // Each result column starts empty and uses pointerE as its fill cursor during the
                // second pass.
                result.pointerE[i] = result.pointerB[i];
                // Prefix sum. Row counts 2, 0 and 3 give one-based starts 1, 3, 3 and an end
                // marker of 6.
                result.pointerB[i + 1] = result.pointerB[i] + rowCounts[i]; 
            }

            // Source columns are visited in increasing j, so each result column receives its rows
            // in increasing order and stays sorted without a sort.
            for (int j = 0; j < this.columnCount; j++)
            {
                int start = this.pointerB[j] - 1;
                int end = this.pointerE[j] - 1;
                for (int i = start; i < end; i++)
                {
                    // Add the entry in the transposed matrix:
                    int row = this.rows[i] - 1;
                    int newRow = result.pointerE[row] - 1;

                    result.values[newRow] = this.values[i];
                    // The source column becomes the result row, stored one-based.
                    result.rows[newRow] = j + 1;
                    // After this pass each pointerE has advanced exactly rowCounts[r] times and
                    // meets the next column's start.
                    result.pointerE[row]++;
                }
            }

            return result;
        }

        /// <summary>
        /// Computes a particular type of norm of the matrix.
        /// </summary>
        /// <param name="norm">
        /// A valid member of the <see cref="MatrixNorm"/> enumeration.
        /// </param>
        /// <returns>
        /// The specified norm.
        /// </returns>
        protected override double NormInternal(MatrixNorm norm)
        {
            switch (norm)
            {
                case MatrixNorm.Frobenius:
                    {
                        double sum = 0;
                        for (int j = 0; j < columnCount; j++)
                        {
                            int start = this.pointerB[j] - 1;
                            int end = this.pointerE[j] - 1;
                            for (int i = start; i < end; i++)
                            {
                                double value = this.values[i];
                                sum += value * value;
                            }
                        }
                        return Math.Sqrt(sum);
                    }

                // Maximum absolute column sum. Each column is contiguous, so it is summed in one
                // pass.
                case MatrixNorm.OneNorm:
                    {
                        double maxSum = 0;

                        for (int j = 0; j < columnCount; j++)
                        {
                            int start = this.pointerB[j] - 1;
                            int end = this.pointerE[j] - 1;
                            double sum = 0;
                            for (int i = start; i < end; i++)
                            {
                                sum += Math.Abs(this.values[i]);
                            }
                            maxSum = Math.Max(maxSum, sum);
                        }
                        return maxSum;
                    }

                // Maximum absolute row sum. Rows are scattered across columns, so per-row sums are
                // accumulated in a dense buffer first.
                case MatrixNorm.InfinityNorm:
                    {
                        double maxSum = 0;
                        double[] sum = new double[this.rowCount];

                        for (int j = 0; j < columnCount; j++)
                        {
                            int start = this.pointerB[j] - 1;
                            int end = this.pointerE[j] - 1;
                            for (int i = start; i < end; i++)
                            {
                                int row = rows[i] - 1;
                                sum[row] += Math.Abs(values[i]);
                            }
                        }

                        for (int i = 0; i < this.rowCount; i++)
                            maxSum = Math.Max(sum[i], maxSum);

                        return maxSum;
                    }
                case MatrixNorm.Maximum:
                    {
                        // Starting from 0 means an all-empty matrix has norm 0.
                        double maximum = 0;
                        for (int j = 0; j < columnCount; j++)
                        {
                            int start = this.pointerB[j] - 1;
                            int end = this.pointerE[j] - 1;
                            for (int i = start; i < end; i++)
                            {
                                maximum = Math.Max(maximum, Math.Abs(this.values[i]));
                            }
                        }
                        return maximum;
                    }
            }
            // Other norms fall back to the base class.
            return base.NormInternal(norm);
        }


        /// <summary>
        /// Gets a vector containing the sums of each column.
        /// </summary>
        /// <returns>
        /// A vector containing the sums of each column.
        /// </returns>
        public override GeneralVector GetColumnSums()
        {
            GeneralVector result = new GeneralVector(columnCount);

            for (int j = 0; j < columnCount; j++)
            {
                double sum = 0;
                int start = this.pointerB[j] - 1;
                int end = this.pointerE[j] - 1;
                for (int i = start; i < end; i++)
                {
                    sum += this.values[i];
                }
                result.SetValue(sum, j);
            }
            
            return result;
        }
        
        /// <summary>
        /// Gets a vector containing the sums of each row.
        /// </summary>
        /// <returns>
        /// A vector containing the sums of each row.
        /// </returns>
        public override GeneralVector GetRowSums()
        {
            // Row sums are accumulated directly into the result's data array, starting from a new
            // vector.
            GeneralVector result = new GeneralVector(rowCount);
            
            for (int j = 0; j < columnCount; j++)
            {
                int start = this.pointerB[j] - 1;
                int end = this.pointerE[j] - 1;
                for (int i = start; i < end; i++)
                {
                    int row = this.rows[i] - 1;
                    result.data[row] += this.values[i];
                }
            }

            return result;
        }

        /// <summary>
        /// Clones any data elements.
        /// </summary>
        /// <remarks>
        /// This method is used by the Clone method to make a completely independent
        /// copy of a vector.
        /// </remarks>
        public override void CloneData()
        {
            // Gives the clone its own arrays, so that later inserts and deletes on either matrix
            // do not reach the other.
            this.pointerB = (int[])this.pointerB.Clone();
            this.pointerE = (int[])this.pointerE.Clone();
            this.rows = (int[])this.rows.Clone();
            this.values = (double[])this.values.Clone();
        }

        /// <summary>
        /// Unsafely inserts an entry into the matrix object without checking
        /// whether the entry was defined before.
        /// </summary>
        /// <remarks>
        /// This method can be used safely only if you know that there is no
        /// previous entry at the given indices. This condition is not checked,
        /// so it is not recommended to use this method unless you need to and know
        /// what you are doing. Using this method may cause data loss but will improve
        /// performance.
        /// 
        /// This method is used by other functions that compute the matrix itself, for
        /// example transposing a matrix or multiplying two matrices.
        /// </remarks>
        /// <param name="value">
        /// The value to insert.
        /// </param>
        /// <param name="row">
        /// The zero-based row index where to insert the value.
        /// </param>
        /// <param name="column">
        /// The zero-based column index where to insert the value.
        /// </param>
        public override void InsertEntry(double value, int row, int column)
        {
            // This goes through the checked SetValue path, so it searches for an existing entry
            // and replaces it rather than adding a duplicate.
            SetValue(value, row, column);
        }

        /// <summary>
        /// Returns an enumeration of the nonzero components of the matrix.
        /// </summary>
        public override IEnumerable<RowColumnValueTriplet> NonzeroComponents
        {
            get { return new NonzeroList(this); }
        }

        #region Nested class: NonzeroList

        /// <summary>
        /// A value-type wrapper. Each enumeration creates a fresh enumerator over the live storage.
        /// </summary>
        struct NonzeroList : IEnumerable<RowColumnValueTriplet>
        {
            SparseCompressedColumnMatrix m;

            public NonzeroList(SparseCompressedColumnMatrix m)
            {
                this.m = m;
            }

            #region IEnumerable<RowColumnValueTriplet> Members

            public IEnumerator<RowColumnValueTriplet> GetEnumerator()
            {
                return new NonzeroEnumerator(m);
            }

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion

            #endregion
        }

        #region NonzeroEnumerator Class

        /// <summary>
        /// Walks stored entries column by column. index is a zero-based storage position and e is
        /// the end of the current column.
        /// </summary>
        struct NonzeroEnumerator : IEnumerator<RowColumnValueTriplet>
        {
            SparseCompressedColumnMatrix m;
            int index;
            int column;
            int e;
            /// <summary>
            /// Constructs a nonzero element enumerator for the given sparse compressed column
            /// matrix.
            /// </summary>
            /// <param name="m">
            /// The sparse compressed column matrix to create an enumerator for.
            /// </param>
            public NonzeroEnumerator(SparseCompressedColumnMatrix m)
            {
                this.m = m;
                index = m.pointerB[0] - 2;
                column = 0;
                // Reads column 0 at construction, so a matrix with no columns fails here.
                e = this.m.pointerE[0] - 1;
            }

            public void Reset()
            {
                // Resets only the position. column and e keep their last values, so a reset
                // enumerator resumes from the column it had reached.
                index = -1;
            }

            public bool MoveNext()
            {
                if (column == this.m.columnCount)
                    return false;

                index++;
                // Skips empty columns and the slack after each column by jumping straight to the
                // next column's start.
                while (index >= e)
                {
                    column++;
                    if (column == this.m.columnCount)
                        return false;

                    e = this.m.pointerE[column] - 1;
                    index = this.m.pointerB[column] - 1;
                }
                return true;
            }

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }

            #endregion

            #region IEnumerator<RowColumnValueTriplet> Members

            /// <summary>
            /// Gets the element this enumerator is currently at.
            /// </summary>
            public RowColumnValueTriplet Current
            {
                get
                {
                    // The lookup throws for an index outside the arrays; that exception is turned
                    // into the not-started or finished error.
                    try
                    {
                        return new RowColumnValueTriplet(
                            m.rows[index] - 1, column, m.values[index]);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        if (index < 0)
                            throw Messages.EnumNotStartedException();
                        else
                            throw Messages.EnumFinishedException();
                    }
                }
            }

            /// <summary>
            /// Required method dispose.
            /// </summary>
            public void Dispose()
            {

            }
            #endregion
        }

        #endregion

        #endregion // Nested class: NonzeroList

        #region Nested class: PrivateCompressedSparseColumnVector

        /// <summary>
        /// A live view over one column. Reads and writes go straight to the matrix storage, so the
        /// view follows later changes to the matrix.
        /// </summary>
        private class PrivateCompressedSparseColumnVector : SparseVector
        {
            SparseCompressedColumnMatrix m;
            int column;

            public PrivateCompressedSparseColumnVector(SparseCompressedColumnMatrix m, int column)
                : base(m.rowCount)
            {
                this.m = m;
                this.column = column;
                this.elementCount = this.m.pointerE[column] - this.m.pointerB[column];
            }

            /// <summary>
            /// The scalar component of the vector at the specified index.
            /// </summary>
            /// <param name="index">
            /// The zero-based index of the component to get.
            /// </param>
            /// <returns>
            /// The value of the component.
            /// </returns>
            public override double GetValue(int index)
            {
                // Binary search over the column's sorted one-based rows. A negative result means
                // the row is absent.
                int i = Array.BinarySearch(m.rows, m.pointerB[column] - 1,
                    m.pointerE[column] - m.pointerB[column], index + 1);

                if (i < 0)
                    return 0;
                else
                    return m.values[i];

            }

            /// <summary>
            /// Sets the value of the component at the specified index.
            /// </summary>
            /// <param name="value">
            /// The new value of the component.
            /// </param>
            /// <param name="index">
            /// The zero-based index of the component to set the value of.
            /// </param>
            public override void SetValue(double value, int index)
            {
                m.SparseSetValue(value, index, column);
            }

            /// <summary>
            /// Sets all components to the specified value.
            /// </summary>
            /// <param name="value">
            /// The value to set all components to.
            /// </param>
            /// <returns>
            /// The vector itself (not a copy).
            /// </returns>
            public override Vector SetValue(double value)
            {
                // Zero clears the column by collapsing its end onto its start. The entries become
                // slack without being moved.
                if (value == 0)
                {
                    elementCount -= (m.pointerE[column] - m.pointerB[column]);
                    m.IncrementNonzeroCount(m.pointerB[column] - m.pointerE[column]);
                    m.pointerE[column] = m.pointerB[column];
                }
                else
                {
                    // A nonzero fill sets every row through the matrix, possibly inserting one
                    // entry per absent row.
                    for (int i = 0; i < length; i++)
                        SetValue(value, i);
                }
                return this;
            }


            /// <summary>
            /// Returns a clone (copy) of the vector as an array,
            /// </summary>
            /// <returns>
            /// The components of the vector.
            /// </returns>
            public override double[] GetComponents()
            {
                double[] components = new double[m.rowCount];

                int start = m.pointerB[column] - 1;
                int end = m.pointerE[column] - 1;

                for (int i = start; i < end; i++)
                {
                    components[m.rows[i] - 1] = m.values[i];
                }

                return components;
            }

            /// <summary>
            /// Gets the number of nonzero elements of the vector.
            /// </summary>
            public override int NonzeroCount
            {
                // Recomputed on each read, because the matrix may have changed since the view was
                // created.
                get { return elementCount = m.pointerE[column] - m.pointerB[column]; } 
            }

            /// <summary>
            /// Copies the contents of the vector to (an existing)
            /// another vector.
            /// </summary>
            /// <param name="vector">
            /// The vector to copy the contents of this vector to.
            /// </param>
            /// <param name="index">
            /// The index into the other vector to copy to.
            /// </param>
            /// <returns>
            /// The specified vector.
            /// </returns>
            public override Vector CopyTo(Vector vector, int index)
            {
                if (vector == null)
                    ThrowException.ArgumentNull("vector");
                if (index < 0)
                    ThrowException.ArgumentOutOfRange("index");
                if (index + this.length > vector.length)
                    throw NotLongEnough("vector");

                // The target range is zeroed first, so cells absent from this column end up zero.
                if (index == 0 && vector.length == this.length)
                    vector.SetToZero();
                else
                    vector.GetSubvector(index, index + length - 1).SetToZero();

                // Shifts by one so that a one-based row r lands at target index index + r - 1.
                index--;
                int startIndex = this.m.pointerB[this.column] - 2;
                int endIndex = this.m.pointerE[this.column] - 1;

                // Pre-increment loop: startIndex starts one below the column's first zero-based
                // position.
                while (++startIndex < endIndex)
                {
                    vector.SetValue(this.m.values[startIndex], this.m.rows[startIndex] + index);
                }
                return vector;
            }

            /// <summary>
            /// Converts the vector to a <see cref="SparseGeneralVector"/> object and returns it.
            /// </summary>
            /// <returns>
            /// A <see cref="SparseGeneralVector"/> containing the data of the vector.
            /// </returns>
            public override SparseGeneralVector ToSparseGeneralVector()
            {
                // Stored rows are converted back to zero-based indexes for the new vector.
                int[] newIndexes = new int[NonzeroCount];
                int i;
                for (i = 0; i < newIndexes.Length; i++)
                    newIndexes[i] = this.m.rows[this.m.pointerB[column] - 1 + i] - 1;
                double[] newValues = new double[NonzeroCount];

                Array.Copy(this.m.values, this.m.pointerB[column] - 1, newValues, 0, newValues.Length);

                return new SparseGeneralVector(this.length, newValues, newIndexes);
            }

            /// <summary>
            /// Multiplies every item of the vector by a scalar.
            /// </summary>
            /// <param name="factor">
            /// The factor to multiply the components of the vector with.
            /// </param>
            /// <returns>
            /// The vector itself (not a copy).
            /// </returns>
            public override Vector Multiply(double factor)
            {
                int start = this.m.pointerB[column] - 1;
                // Only stored entries are scaled, in place inside the matrix storage.
                int count = this.m.pointerE[column] - 1 - start;

                if (length > 0)
                    Kernel.Level1.Dscal(count, factor, this.m.values, start, 1);
                return this;
            }

            /// <summary>
            /// Computes the vector dot product between the vector and
            /// the specified vector.
            /// </summary>
            /// <param name="vector">
            /// The vector with which to compute the dot product.
            /// </param>
            /// <returns>
            /// The vector dot product between the vector and the specified vector.
            /// </returns>
            public override double DotProduct(Vector vector)
            {
                if (vector == null)
                    ThrowException.ArgumentNull("vector");
                if (this.length != vector.length)
                    ThrowException.LengthMismatch("vector");

                int start = this.m.pointerB[this.column] - 1;
                int end = this.m.pointerE[this.column] - 1;

                double result = 0;
                // Only stored entries contribute. Absent rows add nothing.
                for (int i = start; i < end; i++)
                    result += this.m.values[i] * vector.GetValue(this.m.rows[i] - 1);

                return result;
            }

            /// <summary>
            /// Computes the specified norm of the vector.
            /// </summary>
            /// <param name="order">
            /// The order of the matrix norm. Positive integers and infinity are supported.
            /// </param>
            /// <returns>
            /// The specified norm of the vector.
            /// </returns>
            protected override double NormInternal(int order)
            {
                int start = this.m.pointerB[this.column] - 1;
                int count = this.m.pointerE[this.column] - 1 - start;

                // Order 2 goes to the scaled two-norm kernel. Other orders sum |x|^p over stored
                // entries and take the p-th root.
                if (order == 2)
                    return Kernel.Level1.Dnrm2(count, this.m.values, start, 1);

                double sum = 0;
                for (int i = 0; i < count; i++)
                    sum += ElementaryFunctions.Pow(Math.Abs(this.m.values[start + i]), order);

                return Math.Pow(sum, 1.0 / order);
            }

            /// <summary>
            /// Computes the specified norm of the vector.
            /// </summary>
            /// <param name="order">
            /// The order of the matrix norm. Integers and infinity are supported.
            /// </param>
            /// <returns>
            /// The specified norm of the vector.
            /// </returns>
            protected override double NormInternal(double order)
            {
                int start = this.m.pointerB[this.column] - 1;
                int count = this.m.pointerE[this.column] - 1 - start;

                if (order == 2)
                    return Kernel.Level1.Dnrm2(count, this.m.values, start, 1);

                double sum = 0;
                for (int i = 0; i < count; i++)
                    sum += Math.Pow(Math.Abs(this.m.values[start + i]), order);

                return Math.Pow(sum, 1.0 / order);
            }

            /// <summary>
            /// For vectors, computes the sum of absolute values of the components.
            /// For matrices, returns the 1-norm of the matrix., which is the
            /// maximal column sum ov the absolute values.
            /// </summary>
            /// <returns>
            /// The specified norm of the vectors or matrix.
            /// </returns>
            public override double OneNorm()
            {
                // Sum of absolute values over the column's contiguous stored entries.
                int start = this.m.pointerB[column] - 1;
                int count = this.m.pointerE[column] - 1 - start;
                return (Kernel.Level1.Dasum(count, m.values, start, 1));
            }

            public override IEnumerable<IndexValuePair> NonzeroComponents
            {
                get
                {
                    return new NonzeroList(m, column);
                }
            }

            #region Nested class: NonzeroList

            /// <summary>
            /// Enumerates stored entries of a single column. The start and length are fixed when
            /// the enumerator is created.
            /// </summary>
            struct NonzeroList : IEnumerable<IndexValuePair>
            {
                SparseCompressedColumnMatrix m;
                int column;

                public NonzeroList(SparseCompressedColumnMatrix m, int column)
                {
                    this.m = m;
                    this.column = column;
                }

                #region IEnumerable<IndexValuePair> Members

                public IEnumerator<IndexValuePair> GetEnumerator()
                {
                    return new NonzeroEnumerator(m, column);
                }

                #region IEnumerable Members

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return GetEnumerator();
                }

                #endregion

                #endregion
            }

            #region NonzeroEnumerator Class

            struct NonzeroEnumerator : IEnumerator<IndexValuePair>
            {
                SparseCompressedColumnMatrix m;
                int column;

                int index;
                int offset;
                int length;

                /// <summary>
                /// Constructs a nonzero element enumerator for the given sparse compressed column
                /// vector.
                /// </summary>
                /// <param name="m">
                /// The sparse compressed column matrix the vector was created from.
                /// </param>
                /// <param name="column">
                /// The zero-based index of the matrix column the vector was created from.
                /// </param>
                public NonzeroEnumerator(SparseCompressedColumnMatrix m, int column)
                {
                    this.m = m;
                    this.column = column;
                    // offset becomes the zero-based column start. length is the entry count taken
                    // at creation.
                    offset = m.pointerB[column];
                    length = m.pointerE[column] - offset;
                    offset--;
                    index = -1;
                }

                public void Reset()
                {
                    index = -1;
                }

                public bool MoveNext()
                {
                    if (++index < length)
                        return true;
                    else
                    {
                        // Pins index at length, so Current after the end reads as finished.
                        index = length;
                        return false;
                    }
                }

                #region IEnumerator Members

                object System.Collections.IEnumerator.Current
                {
                    get { return Current; }
                }

                #endregion

                #region IEnumerator<IndexValuePair> Members

                /// <summary>
                /// Gets the element this enumerator is currently at.
                /// </summary>
                public IndexValuePair Current
                {
                    get
                    {
                        try
                        {
                            return new IndexValuePair(m.rows[offset + index] - 1, m.values[offset + index]);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            if (index < 0)
                                throw Messages.EnumNotStartedException();
                            else
                                throw Messages.EnumFinishedException();
                        }
                    }
                }

                /// <summary>
                /// Required method dispose.
                /// </summary>
                public void Dispose()
                {

                }
                #endregion
            }

            #endregion
            
            #endregion // Nested class: NonzeroList
        }

        #endregion // Nested class: PrivateCompressedSparseColumnVector

        #region Nested class: PrivateCompressedSparseRowVector

        /// <summary>
        /// A live view over one row. Row entries are scattered across columns, so every operation
        /// searches each column in turn.
        /// </summary>
        private class PrivateCompressedSparseRowVector : SparseVector
        {
            SparseCompressedColumnMatrix m;
            int row;

            public PrivateCompressedSparseRowVector(SparseCompressedColumnMatrix m, int row)
                : base(m.columnCount)
            {
                this.m = m;
                this.row = row;
            }

            public override double GetValue(int index)
            {
                // index is the column. The search looks for the one-based row inside that column's
                // sorted entries.
                int i = Array.BinarySearch(m.rows, m.pointerB[index] - 1,
                    m.pointerE[index] - m.pointerB[index], row + 1);

                if (i < 0)
                    return 0;
                else
                    return m.values[i];
            }

            public override void SetValue(double value, int index)
            {
                m.SparseSetValue(value, row, index);
            }

            /// <summary>
            /// Returns a clone (copy) of the vector as an array,
            /// </summary>
            /// <returns>
            /// The components of the vector.
            /// </returns>
            public override double[] GetComponents()
            {
                double[] components = new double[m.columnCount];

                for (int i = 0; i < components.Length; i++)
                {
                    int indexIndex;
                    if (m.TryFindIndex(row, i, out indexIndex))
                        components[i] = m.values[indexIndex];
                }

                return components;
            }

            /// <summary>
            /// Gets the number of nonzero elements of the vector.
            /// </summary>
            public override int NonzeroCount
            {
                get 
                {
                    int result = 0;
                    for (int i = 0; i < m.columnCount; i++)
                    {
                        int index;
                        if (m.TryFindIndex(this.row, i, out index))
                            result++;
                    }
                    return result;
                }
            }

            /// <summary>
            /// Copies the contents of the vector to (an existing)
            /// another vector.
            /// </summary>
            /// <param name="vector">
            /// The vector to copy the contents of this vector to.
            /// </param>
            /// <param name="index">
            /// The index into the other vector to copy to.
            /// </param>
            /// <returns>
            /// The specified vector.
            /// </returns>
            public override Vector CopyTo(Vector vector, int index)
            {
                if (vector == null)
                    ThrowException.ArgumentNull("vector");
                if (index < 0)
                    ThrowException.ArgumentOutOfRange("index");
                if (index + this.length > vector.length)
                    throw Vector.NotLongEnough("vector");

                // The target range is zeroed first, so columns with no entry in this row end up
                // zero.
                if (index == 0 && vector.length == this.length)
                    vector.SetToZero();
                else
                    vector.GetSubvector(index, index + length - 1).SetToZero();

                for (int i = 0; i < m.columnCount; i++)
                {
                    int indexIndex;
                    if (m.TryFindIndex(this.row, i, out indexIndex))
                        vector.SetValue(m.values[indexIndex], index + i);
                }

                return vector;
            }

            /// <summary>
            /// Converts the vector to a <see cref="SparseGeneralVector"/> object and returns it.
            /// </summary>
            /// <returns>
            /// A <see cref="SparseGeneralVector"/> containing the data of the vector.
            /// </returns>
            public override SparseGeneralVector ToSparseGeneralVector()
            {
                List<int> indices = new List<int>();
                List<double> values = new List<double>();

                for (int i = 0; i < m.columnCount; i++)
                {
                    int indexIndex;
                    if (m.TryFindIndex(this.row, i, out indexIndex))
                    {
                        indices.Add(i);
                        values.Add(m.values[indexIndex]);
                    }
                }
                return new SparseGeneralVector(m.columnCount, values.ToArray(), indices.ToArray());
            }

            /// <summary>
            /// Multiplies every item of the vector by a scalar.
            /// </summary>
            /// <param name="factor">
            /// The factor to multiply the components of the vector with.
            /// </param>
            /// <returns>
            /// The vector itself (not a copy).
            /// </returns>
            public override Vector Multiply(double factor)
            {
                // Multiplying by 1 changes nothing, so the per-column searches are skipped.
                if (factor != 1.0)
                {
                    for (int i = 0; i < m.columnCount; i++)
                    {
                        int indexIndex;
                        if (m.TryFindIndex(this.row, i, out indexIndex))
                            m.values[indexIndex] *= factor;
                    }
                }
                return this;
            }

            /// <summary>
            /// Computes the vector dot product between the vector and
            /// the specified vector.
            /// </summary>
            /// <param name="vector">
            /// The vector with which to compute the dot product.
            /// </param>
            /// <returns>
            /// The vector dot product between the vector and the specified vector.
            /// </returns>
            public override double DotProduct(Vector vector)
            {
                if (vector == null)
                    ThrowException.ArgumentNull("vector");
                if (this.length != vector.length)
                    ThrowException.LengthMismatch("vector");

                double result = 0;
                for (int i = 0; i < m.columnCount; i++)
                {
                    int indexIndex;
                    if (m.TryFindIndex(this.row, i, out indexIndex))
                        result += this.m.values[indexIndex] * vector.GetValue(i);
                }
                return result;
            }

            /// <summary>
            /// Computes the specified norm of the vector.
            /// </summary>
            /// <param name="order">
            /// The order of the matrix norm. Positive integers and infinity are supported.
            /// </param>
            /// <returns>
            /// The specified norm of the vector.
            /// </returns>
            protected override double NormInternal(int order)
            {
                double result = 0;
                for (int i = 0; i < m.columnCount; i++)
                {
                    int indexIndex;
                    if (m.TryFindIndex(this.row, i, out indexIndex))
                        result += ElementaryFunctions.Pow(Math.Abs(this.m.values[indexIndex]), order);
                }

                return Math.Pow(result, 1.0 / order);
            }

            /// <summary>
            /// Computes the specified norm of the vector.
            /// </summary>
            /// <param name="order">
            /// The order of the matrix norm. Integers and infinity are supported.
            /// </param>
            /// <returns>
            /// The specified norm of the vector.
            /// </returns>
            protected override double NormInternal(double order)
            {
                double result = 0;
                for (int i = 0; i < m.columnCount; i++)
                {
                    int indexIndex;
                    if (m.TryFindIndex(this.row, i, out indexIndex))
                        result += Math.Pow(Math.Abs(this.m.values[indexIndex]), order);
                }
                return Math.Pow(result, 1.0 / order);
            }

            /// <summary>
            /// For vectors, computes the sum of absolute values of the components.
            /// For matrices, returns the 1-norm of the matrix., which is the
            /// maximal column sum ov the absolute values.
            /// </summary>
            /// <returns>
            /// The specified norm of the vectors or matrix.
            /// </returns>
            public override double OneNorm()
            {
                double result = 0;
                for (int i = 0; i < m.columnCount; i++)
                {
                    int indexIndex;
                    if (m.TryFindIndex(this.row, i, out indexIndex))
                        result += Math.Abs(m.values[indexIndex]);
                }
                return result;
            }

            public override IEnumerable<IndexValuePair> NonzeroComponents
            {
                get { return new RowNonzeroList(m, row); }
            }

            #region Nested class: RowNonzeroList

            /// <summary>
            /// Enumerates a row by advancing through columns and keeping only those where a search
            /// finds the row.
            /// </summary>
            struct RowNonzeroList : IEnumerable<IndexValuePair>
            {
                SparseCompressedColumnMatrix m;
                int row;

                public RowNonzeroList(SparseCompressedColumnMatrix m, int row)
                {
                    this.m = m;
                    this.row = row;
                }

                #region IEnumerable<IndexValuePair> Members

                public IEnumerator<IndexValuePair> GetEnumerator()
                {
                    return new RowNonzeroEnumerator(m, row);
                }

                #region IEnumerable Members

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return GetEnumerator();
                }

                #endregion

                #endregion
            }

            #region RowNonzeroEnumerator Class

            struct RowNonzeroEnumerator : IEnumerator<IndexValuePair>
            {
                SparseCompressedColumnMatrix m;
                int row;

                int column;
                int index;
                /// <summary>
                /// Constructs a nonzero element enumerator for the given sparse compressed column
                /// matrix row.
                /// </summary>
                /// <param name="m">
                /// The sparse compressed column matrix containing row.
                /// </param>
                /// <param name="row">
                /// The zero-based index of the row.
                /// </param>
                public RowNonzeroEnumerator(SparseCompressedColumnMatrix m, int row)
                {
                    this.m = m;
                    this.row = row;
                    column = -1;
                    index = -1;
                }

                public void Reset()
                {
                    // Resets only the column cursor. index keeps the last found position until the
                    // next MoveNext.
                    column = -1;
                }

                public bool MoveNext()
                {
                    do
                    {
                        // Advances to the next column that holds an entry in this row. At the end,
                        // column is stepped back so it stays in range.
                        column++;
                        if (column >= this.m.columnCount)
                        {
                            column--;
                            return false;
                        }
                    }
                    while (!m.TryFindIndex(row, column, out index));

                    return true;
                }

                #region IEnumerator Members

                object System.Collections.IEnumerator.Current
                {
                    get { return Current; }
                }

                #endregion

                #region IEnumerator<IndexValuePair> Members

                /// <summary>
                /// Gets the element this enumerator is currently at.
                /// </summary>
                public IndexValuePair Current
                {
                    get
                    {
                        try
                        {
                            return new IndexValuePair(column, m.values[index]);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            if (column < 0)
                                throw Messages.EnumNotStartedException();
                            else
                                throw Messages.EnumFinishedException();
                        }
                    }
                }

                /// <summary>
                /// Required method dispose.
                /// </summary>
                public void Dispose()
                {

                }
                #endregion
            }

            #endregion

            #endregion // Nested class: RowNonzeroList
        }

        #endregion // Nested class: PrivateCompressedSparseRowVector

        /// <summary>
        /// Overrides <see cref="Matrix.ExtractTriangle"/>.
        /// </summary>
        public override SparseMatrix ExtractTriangle(MatrixTriangleMode triangleMode, MatrixDiagonalMode
            diagonalMode)
        {
            // The triangle is a view: it shares the values and rows arrays with this matrix, so
            // edits to stored values in either are seen by both. The pointer arrays are copied.
            SparseCompressedColumnMatrix triangle =
                new SparseCompressedColumnMatrix(rowCount, columnCount, MatrixStructure.Triangular, triangleMode,
                    diagonalMode);

        
            triangle.elementCount = elementCount;
            triangle.pointerB = (int[])pointerB.Clone();
            triangle.pointerE = (int[])pointerE.Clone();
            triangle.rows = rows;
            triangle.values = values;

            return triangle;

        }

        /// <summary>
        /// Adds the specified value to the matrix at the specified indexes.
        /// </summary>
        /// <param name="row">
        /// The zero-based row index.
        /// </param>
        /// <param name="column">
        /// The zero-based column index.
        /// </param>
        /// <param name="value">
        /// The value to add.
        /// </param>
        public override void AddAt(int row, int column, double value)
        {
            // Adds to an existing entry. Otherwise a new entry is created, which is skipped when
            // the value is zero.
            int indexIndex;
            if (TryFindIndex(row, column, out indexIndex))
            {
                // An entry that sums to zero stays stored as an explicit zero.
                this.values[indexIndex] += value;
            }
            else
            {
                InsertEntry(value, row, column);
            }
        }

        /// <summary>
        /// Multiplies the value of the matrix at the specified indexes by the specified value.
        /// </summary>
        /// <param name="row">
        /// The zero-based row index.
        /// </param>
        /// <param name="column">
        /// The zero-based column index.
        /// </param>
        /// <param name="value">
        /// The value to multiply with;
        /// </param>
        public override void MultiplyAt(int row, int column, double value)
        {
            // An absent cell is zero and zero times anything stays zero, so only stored entries
            // change.
            int indexIndex;
            if (TryFindIndex(row, column, out indexIndex))
            {
                this.values[indexIndex] *= value;
            }
         }

        /// <summary>
        /// Divides the value of the matrix at the specified indexes by the specified value.
        /// </summary>
        /// <param name="row">
        /// The zero-based row index.
        /// </param>
        /// <param name="column">
        /// The zero-based column index.
        /// </param>
        /// <param name="value">
        /// The value to divide by.
        /// </param>
        public override void DivideAt(int row, int column, double value)
        {
            // An absent cell is left alone, so 0 / 0 here does not produce NaN.
            int indexIndex;
            if (TryFindIndex(row, column, out indexIndex))
            {
                this.values[indexIndex] /= value;
            }
        }

        /// <summary>
        /// Subtracts the specified value from the matrix at the specified indexes.
        /// </summary>
        /// <param name="row">
        /// The zero-based row index.
        /// </param>
        /// <param name="column">
        /// The zero-based column index.
        /// </param>
        /// <param name="value">
        /// The value to subtract.
        /// </param>
        public override void SubtractAt(int row, int column, double value)
        {
            int indexIndex;
            if (TryFindIndex(row, column, out indexIndex))
            {
                this.values[indexIndex] -= value;
            }
            else
            {
                InsertEntry(-value, row, column);
            }
        }

        /// <summary>
        /// Swaps two rows of the matrix.
        /// </summary>
        /// <param name="row1">
        /// The first zero-based index.
        /// </param>
        /// <param name="row2">
        /// The second zero-based index.
        /// </param> 
        public override void SwapRows(int row1, int row2)
        {
            // Swapping a row with itself is a no-op and avoids the shifting logic below.
            if (row1 == row2) return;

            // Orders the pair so that row1 < row2. The shifts below rely on that order to move
            // entries only one way.
            if (row1 > row2)
            {
                row1 += row2;
                row2 = row1 - row2;
                row1 -= row2;
            }

            for (int column = 0; column < columnCount; column++)
            {
                int index1, index2;
                bool found1 = TryFindIndex(row1, column, out index1);
                bool found2 = TryFindIndex(row2, column, out index2);

                if (found1)
                {
                    double temp = values[index1];

                    // Only row1 is stored: its entry slides toward the bottom past the rows up to
                    // row2, keeping the column sorted, and is relabelled row2.
                    if (!found2)
                    {
                        while (index1 + 1 < pointerE[column] - 1 && rows[index1 + 1] <= row2)
                        {
                            index1++;
                            values[index1 - 1] = values[index1];
                            rows[index1 - 1] = rows[index1];
                        }
                        values[index1] = temp;
                        // Stored rows are one-based.
                        rows[index1] = row2 + 1;
                    }
                    else
                    {
                        // Both rows are present: only the values are swapped. The row labels stay
                        // in place and in order.
                        values[index1] = values[index2];
                        values[index2] = temp;
                    }
                }

                else if (found2)
                {
                    double temp = values[index2];
                    // Only row2 is stored: its entry slides toward the top past the rows above
                    // row1 and is relabelled row1.
                    while (index2 - 1 >= pointerB[column] - 1 && rows[index2 - 1] > row1)
                    {
                        index2--;
                        values[index2 + 1] = values[index2];
                        rows[index2 + 1] = rows[index2];
                    }
                    values[index2] = temp;
                    rows[index2] = row1 + 1;
                }
            }
        }

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize this object.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
                ThrowException.ArgumentNull("info");

            // The base data is written first. The key names here have to match those read by the
            // deserialization constructor.
            base.GetObjectData(info, context);

            info.AddValue("values", this.values, this.values.GetType());
            info.AddValue("pointerB", this.pointerB, this.pointerB.GetType());
            info.AddValue("pointerE", this.pointerE, this.pointerE.GetType());
            info.AddValue("rowIndexes", this.rows, this.rows.GetType());
        }

        /// <summary>
        /// Solves the linear system of equations represented by upper or lower triangular
        /// matrix and the specified right hand side.
        /// </summary>
        /// <param name="rightHandSide">
        /// The right hand side.
        /// </param>
        /// <param name="overwrite">
        /// If true, overwrites the right hand side with the solution vector and returns the
        /// right hand side. If false, computes and returns a solution vector as a 
        /// new object.
        /// </param>
        /// <returns>
        /// The computed solution vector.
        /// </returns>
        public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");
            if (rowCount != columnCount)
                throw NotSquareException();
            if (rowCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length,
                    "rightHandSide", DimensionType.Row);

            // General systems are solved through a fresh sparse LU factorization on every call.
            // Triangular systems are solved directly.
            switch (Structure)
            {
                case MatrixStructure.General:
                    SparseLUDecomposition lu = new SparseLUDecomposition(this, false);
                    return lu.Solve(rightHandSide, overwrite);
                case MatrixStructure.Triangular:
                    // The solution is computed into new storage, so the right-hand side is read
                    // but never written by the kernel.
                    GeneralVector result = new GeneralVector(rightHandSide.Length);
                    Kernel.Sparse.Dcscsv(TransposeOperation.None, rowCount, 1, Structure, TriangleMode,
                        DiagonalMode, values, rows, pointerB, pointerE,
                        rightHandSide.data, rightHandSide.offset, rightHandSide.stride, result.data, 
                        result.offset, result.stride);
                    // With overwrite, the solution is copied back and the caller's vector is
                    // returned.
                    if (overwrite)
                        result.CopyTo(rightHandSide);
                    else
                        rightHandSide = result;
                    break;
                default:
                    throw new NotSupportedException();
            }
            return rightHandSide;
        }

        /// <summary>
        /// Overridden. Solves the linear equation represented by the matrix and the specified right
        /// hand side.
        /// </summary>
        public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");
            if (rowCount != columnCount)
                throw NotSquareException();
            if (rowCount != rightHandSide.rowCount)
                throw RowMismatchException("rightHandSide");

            switch (Structure)
            {
                case MatrixStructure.General:
                    SparseLUDecomposition lu = new SparseLUDecomposition(this, false);
                    return lu.Solve(rightHandSide, overwrite);
                case MatrixStructure.Triangular:
                    GeneralMatrix result = new GeneralMatrix(rightHandSide.RowCount,
                        rightHandSide.ColumnCount);

                    // One kernel solve per right-hand-side column. Each column is addressed
                    // through the matrix's column stride.
                    for (int i = 0; i < rightHandSide.ColumnCount; i++)
                    {
                        Kernel.Sparse.Dcscsv(TransposeOperation.None, rowCount, 1, Structure, TriangleMode,
                            DiagonalMode, values, rows, pointerB, pointerE,
                            rightHandSide.data, rightHandSide.offset + i * rightHandSide.stride, 1,
                            result.data, result.offset + i * result.stride, 1);
                    }
                    if (overwrite)
                        result.CopyTo(rightHandSide);
                    else
                        rightHandSide = result;
                    break;
                default:
                    throw new NotSupportedException();
            }
            return rightHandSide;
        }


        /// <summary>
        /// Overridden. Solves the linear equation represented by the transpose of the matrix 
        /// and the specified right hand side.
        /// </summary>
        public override GeneralMatrix SolveTranspose(GeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");
            if (rowCount != columnCount)
                throw NotSquareException();
            if (rowCount != rightHandSide.rowCount)
                throw RowMismatchException("rightHandSide");

            switch (Structure)
            {
                case MatrixStructure.General:
                    SparseLUDecomposition lu = new SparseLUDecomposition(this, false);
                    return lu.SolveTranspose(rightHandSide, overwrite);
                case MatrixStructure.Triangular:
                    GeneralMatrix result = new GeneralMatrix(rightHandSide.RowCount,
                        rightHandSide.ColumnCount);

                    for (int i = 0; i < rightHandSide.ColumnCount; i++)
                    {
                        // Same as Solve, but the kernel applies the transpose of the triangle.
                        Kernel.Sparse.Dcscsv(TransposeOperation.Transpose, rowCount, 1, 
                            Structure, TriangleMode,
                            DiagonalMode, values, rows, pointerB, pointerE,
                            rightHandSide.data, rightHandSide.offset + i * rightHandSide.stride, 1,
                            result.data, result.offset + i * result.stride, 1);
                    }
                    if (overwrite)
                        result.CopyTo(rightHandSide);
                    else
                        rightHandSide = result;
                    break;
                default:
                    throw new NotSupportedException();
            }
            return rightHandSide;
        }

        /// <summary>
        /// Overridden. Solves the linear equation represented by the transpose of the matrix 
        /// and the specified right hand side.
        /// </summary>
        public override GeneralVector SolveTranspose(GeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");
            if (rowCount != columnCount)
                throw NotSquareException();
            if (rowCount != rightHandSide.length)
                throw RowMismatchException("rightHandSide");

            switch (Structure)
            {
                case MatrixStructure.General:
                    SparseLUDecomposition lu = new SparseLUDecomposition(this, false);
                    return lu.SolveTranspose(rightHandSide, overwrite);
                case MatrixStructure.Triangular:
                    GeneralVector result = new GeneralVector(rightHandSide.Length);
                    Kernel.Sparse.Dcscsv(TransposeOperation.Transpose, rowCount, 1,
                          Structure, TriangleMode,
                          DiagonalMode, values, rows, pointerB, pointerE,
                          rightHandSide.data, rightHandSide.offset, rightHandSide.stride,
                          result.data, result.offset, result.stride);
                    if (overwrite)
                        result.CopyTo(rightHandSide);
                    else
                        rightHandSide = result;
                    break;
                default:
                    throw new NotSupportedException();
            }
            return rightHandSide;
        }

        #endregion // Public methods

        #region IResizableMatrix Members

        void IResizableMatrix.Resize(int rowCount, int columnCount)
        {
            if (rowCount < 0)
                ThrowException.ArgumentOutOfRange("rowCount");
            if (columnCount < 0)
                ThrowException.ArgumentOutOfRange("columnCount");
            
            // The pointer arrays only grow. Shrinking keeps the longer arrays and relies on
            // columnCount to bound them.
            if (pointerE.Length < columnCount)
            {
                int[] newBPointers = new int[columnCount + 1];
                Array.Copy(pointerB, newBPointers, this.columnCount + 1);
                pointerB = newBPointers;
                
                int[] newEPointers = new int[columnCount];
                Array.Copy(pointerE, newEPointers, this.columnCount);
                pointerE = newEPointers;
            }

            // An empty matrix may not have a valid start for column 0 yet.
            if (this.columnCount == 0)
                pointerB[0] = 1;
            // Resize adding columns
            for (int j = this.columnCount; j < columnCount; j++)
                pointerB[j + 1] = pointerE[j] = pointerB[j];

            // Only need to check when we are removing rows
            if (rowCount < this.rowCount)
            {
                // Only colums we already have may have entries
                for (int j = 0; j < Math.Min(this.columnCount, columnCount); j++)
                {
                    int start = pointerB[j] - 1;
                    int end = pointerE[j] - 1;

                    // Entries below the new row count are dropped from the end of each column.
                    // rows is one-based, so > rowCount means beyond the new last row.
                    while (--end >= start && rows[end] > rowCount)
                        elementCount--;

                    // end is the zero-based position of the last kept entry, so +2 turns it into a
                    // one-based exclusive end.
                    pointerE[j] = end + 2;
                }
            }
            this.rowCount = rowCount;
            this.columnCount = columnCount;
   
            // The end marker is reset after the count change, so the tail gap always runs up to
            // the full capacity.
            pointerB[this.columnCount] = this.values.Length + 1;
        }

        void IResizableMatrix.DeleteRow(int row)
        {
            if (row < 0 || row >= this.rowCount)
                ThrowException.ArgumentOutOfRange("row");

            for (int j = 0; j < this.columnCount; j++)
            {
                int indexIndex;
                // With the row stored, its entry is removed and every entry below it shifts up one
                // slot with its row reduced by one.
                if (TryFindIndex(row, j, out indexIndex))
                {
                    pointerE[j]--;
                    IncrementNonzeroCount(-1);
                    while (indexIndex < pointerE[j] - 1)
                    {
                        this.values[indexIndex] = this.values[indexIndex + 1];
                        this.rows[indexIndex] = this.rows[indexIndex + 1] - 1;
                        indexIndex++;
                    }
                }
                else
                {
                    // With the row absent, the entries below only need their row labels reduced by
                    // one.
                    while (indexIndex < pointerE[j] - 1)
                    {
                        this.rows[indexIndex]--;
                        indexIndex++;
                    }
                }
            }

            this.rowCount--;
        }

        void IResizableMatrix.DeleteColumn(int column)
        {
            if (column < 0 || column >= this.columnCount)
                ThrowException.ArgumentOutOfRange("column");

            // The column's entries are dropped from the count. Their storage becomes an
            // unreachable gap until Compact.
            this.elementCount -= (pointerE[column] - pointerB[column]);

            // pointerB also shifts its end marker down one slot.
            Array.Copy(pointerB, column + 1, pointerB, column, this.columnCount - column);
            Array.Copy(pointerE, column + 1, pointerE, column, this.columnCount - column - 1);
            this.columnCount--;
        }

        void IResizableMatrix.DeleteRows(int row, int count)
        {
            if (row < 0 || row >= this.rowCount)
                ThrowException.ArgumentOutOfRange("row");
            if (count < 0 || row + count > this.rowCount)
                ThrowException.ArgumentOutOfRange("count");

            if (count == 0) return;

            for (int j = 0; j < this.columnCount; j++)
            {
                int index;
                // The search is used only for its start position: the first entry at or after the
                // first deleted row.
                this.TryFindIndex(row, j, out index);
                int i = 0;
                // Counts the entries inside the deleted range. rows is one-based, so rows <= row +
                // count covers zero-based rows row through row+count-1.
                while (index + i < pointerE[j] - 1 && rows[index + i] <= row + count)
                    i++;

                // Moves the remaining values up over the deleted ones.
                Array.Copy(values, index + i, values, index, pointerE[j] - 1 - (index + i));
                for (int k = index; k < pointerE[j] - 1 - i; k++)
                    rows[k] = rows[k + i] - count;

                pointerE[j] -= i;
                this.elementCount -= i;
            }
            this.rowCount -= count;
        }

        void IResizableMatrix.DeleteColumns(int column, int count)
        {
            if (column < 0 || column >= this.columnCount)
                ThrowException.ArgumentOutOfRange("column");
            if (count < 0 || column + count > this.columnCount)
                ThrowException.ArgumentOutOfRange("count");

            for (int i = 0; i < count; i++)
                this.elementCount -= (pointerE[column + i] - pointerB[column + i]);

            // One more pointerB slot than pointerE is copied, so the end marker moves too.
            Array.Copy(pointerB, column + count, pointerB, column, this.columnCount + 1 - column - count);
            Array.Copy(pointerE, column + count, pointerE, column, this.columnCount - column - count);
            this.columnCount -= count;
        }


        void IResizableMatrix.AppendRow(Vector data)
        {
            if (data == null)
                ThrowException.ArgumentNull("data");
            if (data.length != columnCount)
                throw new DimensionMismatchException(DimensionType.Length, "data",
                    DimensionType.Column);

            // The new row's index is captured before Resize changes rowCount.
            int rowIndex = rowCount;
            ((IResizableMatrix)this).Resize(rowCount + 1, columnCount);
            
            foreach (IndexValuePair triplet in data.NonzeroComponents)
            {
                // The new row is the largest row, so each entry goes at its column's end and the
                // sort order holds.
                InsertValueAt(triplet.Value, rowIndex, 
                    triplet.Index, pointerE[triplet.Index] - 1);
            }
         }

        void IResizableMatrix.AppendRow()
        {
            ((IResizableMatrix)this).Resize(rowCount + 1, columnCount);
        }

        void IResizableMatrix.AppendColumn(Vector data)
        {
            if (data == null)
                ThrowException.ArgumentNull("data");
            if (data.length != rowCount)
                throw new DimensionMismatchException(DimensionType.Length, "data",
                    DimensionType.Row);

            int columnIndex = columnCount;
            ((IResizableMatrix)this).Resize(rowCount, columnCount + 1);

            foreach (IndexValuePair triplet in data.NonzeroComponents)
            {
                // The new column is empty, so entries keep their source order. That is sorted only
                // if the vector yields increasing indexes.
                InsertValueAt(triplet.Value, triplet.Index, 
                    columnIndex, pointerE[columnIndex] - 1);
            }
        }

        void IResizableMatrix.AppendColumn()
        {
            ((IResizableMatrix)this).Resize(rowCount, columnCount + 1);
        }


        void IResizableMatrix.AppendRows(Matrix data)
        {
            if (data == null)
                ThrowException.ArgumentNull("data");
            if (data.columnCount != columnCount)
                throw Matrix.ColumnMismatchException("data");

            int rowIndex = rowCount;
            ((IResizableMatrix)this).Resize(rowCount + data.rowCount, columnCount);

            foreach (RowColumnValueTriplet triplet in data.NonzeroComponents)
            {
                // Appended rows sit below every existing row, so end-of-column insertion keeps
                // each column sorted, provided each column's entries arrive in increasing row
                // order.
                InsertValueAt(triplet.Value, rowIndex + triplet.Row, 
                    triplet.Column, pointerE[triplet.Column] - 1);
            }
        }

        void IResizableMatrix.AppendColumns(Matrix data)
        {
            if (data == null)
                ThrowException.ArgumentNull("data");
            if (data.rowCount != rowCount)
                throw Matrix.RowMismatchException("data");

            int columnIndex = columnCount;
            ((IResizableMatrix)this).Resize(rowCount, columnCount + data.columnCount);

            foreach (RowColumnValueTriplet triplet in data.NonzeroComponents)
            {
                InsertValueAt(triplet.Value, triplet.Row, 
                    columnIndex + triplet.Column, pointerE[columnIndex + triplet.Column] - 1);
            }
        }


        void IResizableMatrix.InsertRow(int index, Vector data)
        {
            if (index < 0 || index > rowCount)
                ThrowException.ArgumentOutOfRange("index");
            if (data == null)
                ThrowException.ArgumentNull("data");
            if (data.length != columnCount)
                throw new DimensionMismatchException(DimensionType.Length, "data", DimensionType.Column);

            ((IResizableMatrix)this).Resize(rowCount + 1, columnCount);

            for (int j = 0; j < columnCount; j++)
            {
                // indexIndex represents the raw index to be inserted at the new row index j.
                // We need to increment or decrement it.
                int indexIndex;
                // The search result is the first entry at or after the insertion row. Every entry
                // from there on is relabelled one row down.
                this.TryFindIndex(index, j, out indexIndex);

                int oldIndexIndex = indexIndex;
                while (indexIndex < pointerE[j] - 1)
                    rows[indexIndex++]++;

                double value = data.GetValue(j);
                // The new value goes at the saved position, which now sits between the shifted and
                // unshifted entries.
                if (value != 0)
                    InsertValueAt(value, index, j, oldIndexIndex);
            }

        }

        void IResizableMatrix.InsertColumn(int index, Vector data)
        {
            if (index < 0 || index > columnCount)
                ThrowException.ArgumentOutOfRange("index");
            if (data == null)
                ThrowException.ArgumentNull("data");
            if (data.length != rowCount)
                throw new DimensionMismatchException(DimensionType.Length, "data", DimensionType.Row);

            ((IResizableMatrix)this).Resize(rowCount, columnCount + 1);

            // Moves the column pointers up one slot to open a place at index. The new column
            // starts empty at the old start.
            Array.Copy(pointerB, index, pointerB, index + 1, columnCount - index - 1);
            Array.Copy(pointerE, index, pointerE, index + 1, columnCount - index - 1);
            
            pointerE[index] = pointerB[index];

            foreach (IndexValuePair datum in data.NonzeroComponents)
                InsertValueAt(datum.Value, datum.Index, index, pointerE[index] - 1);
        }


        void IResizableMatrix.InsertRows(int index, Matrix data)
        {
            if (index < 0 || index > rowCount)
                ThrowException.ArgumentOutOfRange("index");
            if (data == null)
                ThrowException.ArgumentNull("data");
            if (data.columnCount != columnCount)
                throw Matrix.RowMismatchException("data");

            if (data.RowCount == 0)
                return;

            // Inserting at the end is the same as appending.
            if (index == rowCount)
            {
                ((IResizableMatrix)this).AppendRows(data);
                return;
            }

            ((IResizableMatrix)this).Resize(rowCount + data.rowCount, columnCount);

            for (int j = 0; j < columnCount; j++)
            {
                // indexIndex represents the raw index to be inserted at the new row index j.
                // We need to increment or decrement it.
                int indexIndex;
                // Entries at or below the insertion point are relabelled to make room for
                // data.rowCount new rows.
                this.TryFindIndex(index, j, out indexIndex);

                while (indexIndex < pointerE[j] - 1)
                {
                    rows[indexIndex] += data.rowCount;
                    indexIndex++;
                }
            }

            // Goes through SetValue, which searches each cell, because the new rows fall in the
            // middle of existing columns.
            foreach (RowColumnValueTriplet datum in data.NonzeroComponents)
                SetValue(datum.Value, index + datum.Row, datum.Column);

        }

        void IResizableMatrix.InsertColumns(int index, Matrix data)
        {
            if (index < 0 || index > columnCount)
                ThrowException.ArgumentOutOfRange("index");
            if (data == null)
                ThrowException.ArgumentNull("data");
            if (data.rowCount != rowCount)
                throw Matrix.RowMismatchException("data");

            if (data.ColumnCount == 0) return;

            if (index == columnCount)
            {
                ((IResizableMatrix)this).AppendColumns(data);
                return;

            }

            ((IResizableMatrix)this).Resize(rowCount, columnCount + data.columnCount);

            // Moves the pointers up to open data.columnCount empty columns at index. All of them
            // start at the same position and rely on InsertValueAt to create room.
            Array.Copy(pointerB, index, pointerB, index + data.columnCount, 
                columnCount - index - data.columnCount);
            Array.Copy(pointerE, index, pointerE, index + data.columnCount, 
                columnCount - index - data.columnCount);

            pointerE[index] = pointerB[index]; 
            for (int i = 1; i < data.columnCount; i++) 
                pointerE[index + i] = pointerB[index + i] = pointerB[index];

            foreach (RowColumnValueTriplet datum in data.NonzeroComponents)
                InsertValueAt(datum.Value, datum.Row, 
                    index + datum.Column, pointerE[index + datum.Column] - 1);
  
        }

        void IResizableMatrix.ReplaceRows(int index, int count, Matrix data)
        {
            if (index < 0 || index > rowCount)
                ThrowException.ArgumentOutOfRange("index");
            // count must leave at least one row after the replaced range.
            if (count < 0 || index + count >= rowCount)
                ThrowException.ArgumentOutOfRange("count");

            // A null data means delete only.
            if (data == null)
            {
                ((IResizableMatrix)this).DeleteRows(index, count);
                return;
            }

            if (data.columnCount != columnCount)
                throw Matrix.RowMismatchException("data");

            if (count == 0)
            {
                ((IResizableMatrix)this).InsertRows(index, data);
                return;
            }

            ((IResizableMatrix)this).DeleteRows(index, count);
            ((IResizableMatrix)this).InsertRows(index, data);
        }

        void IResizableMatrix.ReplaceColumns(int index, int count, Matrix data)
        {
            if (index < 0 || index > this.columnCount)
                ThrowException.ArgumentOutOfRange("index");
            // count must leave at least one column after the replaced range.
            if (count < 0 || index + count >= this.columnCount)
                ThrowException.ArgumentOutOfRange("count");

            if (data == null)
            {
                ((IResizableMatrix)this).DeleteColumns(index, count);
                return;
            }

            if (data.rowCount != rowCount)
                throw Matrix.ColumnMismatchException("data");

            if (count == 0)
            {
                ((IResizableMatrix)this).InsertColumns(index, data);
                return;
            }

            ((IResizableMatrix)this).DeleteColumns(index, count);
            ((IResizableMatrix)this).InsertColumns(index, data);
        }
        #endregion
    }
}
