using System;
using Extreme.Collections;

namespace Extreme {
    /// <summary>
    /// A slice of an array of anything. The array slice
    /// is a view of the original array with a specified offset and
    /// stride. Slicing does not copy the data, and thus any changes
    /// made through the slice will also modify the original array
    /// and vice versa.
    /// </summary>
    internal class ArraySlice2D<T> {

        /// <summary>
        /// Band storage is column-wise: element (i, j) of the banded matrix sits at storage row i +
        /// dj - j of column j, so each matrix column occupies one storage column.
        /// </summary>
        Array2D<T> values;
        /// <summary>
        /// Number of superdiagonals; storage row dj holds the main diagonal. Storage rows with a
        /// smaller index hold superdiagonals, and rows with a larger index hold subdiagonals.
        /// </summary>
        readonly int dj;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ArraySlice2D&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="elementCount">The element count.</param>
        /// <param name="diagWidth">Width of the diagonal band.</param>
        /// 
        /// <remarks>
        /// Since it places the diagonal at the northeastern edge of the slice, the top corner of the
        /// slice will be empty.
        /// </remarks>
        /// 
        public ArraySlice2D(int elementCount, int diagWidth) {
            this.dj = diagWidth;
            // Main diagonal plus dj superdiagonals. For example, dj = 2 gives 3 storage rows, and
            // 5 elements need 15 slots.
            int rows = 1 + diagWidth;
            int firstIndex = 0;
            int leadingDimension = rows;
            values = new Array2D<T>(new T[leadingDimension * elementCount], firstIndex, leadingDimension);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArraySlice2D&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="elementCount">The element count.</param>
        /// <param name="subDiagonalWidth">Width of the sub diagonal.</param>
        /// <param name="diagWidth">Width of the diag.</param>
        /// <param name="hasAdditionalTopRow">if set to <c>true</c> [has additional top row].</param>
        /// 
        public ArraySlice2D(int elementCount, int subDiagonalWidth, int diagWidth, bool hasAdditionalTopRow) {
            this.dj = diagWidth;
            // Band rows are superdiagonals, the main diagonal and subdiagonals. For example, dj =
            // 1 and a subdiagonal width of 2 give 4 rows.
            int rows = diagWidth + 1 + subDiagonalWidth;
            // The optional extra rows reserve room above the band, which the offset skips. For
            // example, a subdiagonal width of 2 adds 2 rows, making the leading dimension 6.
            int firstIndex = (hasAdditionalTopRow) ? subDiagonalWidth : 0;
            int leadingDimension = rows + firstIndex;
            values = new Array2D<T>(new T[leadingDimension * elementCount], firstIndex, leadingDimension);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArraySlice2D&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="diagWidth">Width of the diag.</param>
        /// <param name="array">The array.</param>
        /// <param name="firstIndex">The first index.</param>
        /// <param name="leadingDimension">The leading dimension.</param>
        /// 
        public ArraySlice2D(int diagWidth, T[] array, int firstIndex, int leadingDimension) {
            this.dj = diagWidth;
            this.values = new Array2D<T>(array, firstIndex, leadingDimension);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArraySlice2D&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="diagWidth">Width of the diag.</param>
        /// <param name="values">The values.</param>
        /// 
        public ArraySlice2D(int diagWidth, Array2D<T> values) {
            this.dj = diagWidth;
            this.values = values;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>The values.</value>
        public Array2D<T> Values {
            get {
                return values;
            }
        }

        /// <summary>
        /// Gets the diag width.
        /// </summary>
        /// <value>The diag width.</value>
        public int DiagWidth {
            get {
                return dj;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Rows the index.
        /// </summary>
        /// <param name="colIndex">Index of the col.</param>
        /// 
        public int RowIndex(int colIndex) {
            // First storage row holding a real element in column colIndex. For example, with dj =
            // 2, column 0 starts at row 2 and column 1 starts at row 1; from column 2 onward it
            // starts at row 0. The rows above are the empty corner.
            return System.Math.Max(dj - colIndex, 0);
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Clones the array slice. The array data is duplicated, and thus
        /// modifying the returned array slice will not affect this array slice.
        /// </summary>
        /// <returns>An array slice representing a coy of the array.</returns>
        ///
        public ArraySlice2D<T> Clone() {
            // MemberwiseClone shares values, so it is replaced with a copy; dj is a value and
            // needs no copying.
            ArraySlice2D<T> clone = (ArraySlice2D<T>)this.MemberwiseClone();
            clone.values = this.values.Clone();
            return clone;
        }

        #endregion

        #region Number access

        /// <summary>
        /// Gets the <see cref="System.Object"/> at the specified index.
        /// </summary>
        /// 
        public T this[int rowIndex, int colIndex] {
            get {
                // The element is mapped to storage row i + dj - j. For example, with dj = 1,
                // element (3, 4) lives at storage row 0 of column 4. Indices outside the band map
                // to rows outside the storage column.
                return values[rowIndex + dj - colIndex, colIndex];
            }
            set {
                values[rowIndex + dj - colIndex, colIndex] = value;
            }
        }

        /// <summary>
        /// Gets the diagonal for the specified column index.
        /// </summary>
        /// <param name="colIndex">Index of the col.</param>
        /// 
        public ArraySlice<T> Diagonal(int colIndex) {
            // One storage row across the columns holds a single diagonal. Starting at row dj -
            // colIndex selects the diagonal with offset colIndex: 0 is the main diagonal and
            // positive values are superdiagonals.
            return values.RowFrom(dj - colIndex, colIndex);
        }

        /// <summary>
        /// Rows the vector.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// 
        public ArraySlice<T> RowVector(int rowIndex) {
            // The third argument is the stride: element (i, j) sits at storage row i + dj - j of
            // column j, so each step to the next column moves one storage row up, a stride of the
            // leading dimension minus one.
            return values.VectorFrom(
                rowIndex + dj, 0,
                values.LeadingDimension - 1);
        }

        /// <summary>
        /// Columns from the specified index.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="colIndex">Index of the col.</param>
        /// 
        public ArraySlice<T> ColumnFrom(int rowIndex, int colIndex) {
            // The run starts at element (rowIndex, colIndex) and follows the storage column
            // downward, which walks down the matrix column within the band.
            return (ArraySlice<T>)values.ColumnFrom(rowIndex + dj - colIndex, colIndex);
        }

        /// <summary>
        /// Gets the column for the specified column index.
        /// </summary>
        /// <param name="colIndex">Index of the col.</param>
        /// 
        public ArraySlice<T> Column(int colIndex) {
            // The run begins at row dj - colIndex, the position of the matrix's row 0 in that
            // column. For columns greater than dj it begins at storage row 0, the first band
            // element of the column.
            return (ArraySlice<T>)values.ColumnFrom(RowIndex(colIndex), colIndex);
        }

        /// <summary>
        /// Rows from the specified index.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="colIndex">Index of the col.</param>
        /// 
        public ArraySlice<T> RowFrom(int rowIndex, int colIndex) {
            // The run starts at element (rowIndex, colIndex) and moves along the matrix row with
            // the same stride as RowVector.
            return values.VectorFrom(rowIndex + dj - colIndex, colIndex, values.LeadingDimension - 1);
        }

        #endregion

    }
}
