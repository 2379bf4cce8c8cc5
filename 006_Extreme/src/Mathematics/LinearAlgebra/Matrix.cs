namespace Extreme.Mathematics.LinearAlgebra
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Diagnostics;
   using System.Diagnostics.CodeAnalysis;
   using System.Runtime.Serialization;
   using System.Security.Permissions;
   using System.Text;
   using Extreme.Mathematics;
    using System.Globalization;

   /// <summary>
   /// Represents a matrix.
   /// </summary>
   [DebuggerTypeProxy(typeof(MatrixProxy))]
   [DebuggerDisplay("{GetType().Name}, rows={this.rowCount}, columns={this.columnCount} ")]
   public abstract partial class Matrix : LinearTransformation, IFormattable
   {
      /// <summary>
      /// Shown by the debugger in place of the raw fields, so a matrix expands into its rows and
      /// columns rather than its internal storage.
      /// </summary>
      private class MatrixProxy
      {
         private Matrix matrix;

         public MatrixProxy(Matrix matrix)
         {
            this.matrix = matrix;
         }

         public RowCollection Rows
         {
            get { return this.matrix.Rows; }
         }

         public ColumnCollection Columns
         {
            get { return this.matrix.Columns; }
         }
      }

      #region Fields

      /// <summary>
      /// The number of rows in the matrix
      /// </summary>
      internal int rowCount;

      /// <summary>
      /// The number of columns in the matrix
      /// </summary>
      internal int columnCount;

      #endregion

      #region Construction

      /// <summary>
      /// Initializes a new instance of the Matrix class
      /// </summary>
      /// <param name="rowCount">The number of rows in the matrix.</param>
      /// <param name="columnCount">The number of columns in the matrix.</param>
      protected Matrix(int rowCount, int columnCount)
      {
         // Zero rows or zero columns are allowed and give an empty matrix. Only negative counts
         // are rejected.
         if (rowCount < 0)
         {
            ThrowException.ArgumentOutOfRange("rowCount");
         }
         if (columnCount < 0)
         {
            ThrowException.ArgumentOutOfRange("columnCount");
         }

         this.rowCount = rowCount;
         this.columnCount = columnCount;
      }

      /// <summary>
      /// Initializes a new instance of the Matrix class from serialized
      /// data.
      /// </summary>
      /// <param name="info">A <see cref="SerializationInfo"/> object
      /// containing the information required to serialize the class.</param>
      /// <param name="context">A <see cref="StreamingContext"/> object
      /// containing the source and destination of the serialized stream.</param>
      protected Matrix(SerializationInfo info, StreamingContext context)
      {
         // The names read here must match those written by GetObjectData.
         if (info == null)
            ThrowException.ArgumentNull("info");

         // Only the dimensions are restored here. The element data is left to the derived class.
         this.rowCount = info.GetInt32("rows");
         this.columnCount = info.GetInt32("columns");
      }

      #endregion

      #region Validation helpers

      /// <summary>
      /// Creates a DimensionMismatchException object for the use of ValidateRows
      /// and ValidateRowsForAdd methods.
      /// </summary>
      /// <param name="name">The name of the first matrix.</param>
      /// <returns>A DimensionMismatchException object.</returns>
      internal static DimensionMismatchException RowMismatchException(string name)
      {
         return new DimensionMismatchException(DimensionType.Row, name, DimensionType.Row);
      }

      /// <summary>
      /// Creates a DimensionMismatchException object for the use of ValidateRows
      /// and ValidateRowsForAdd methods.
      /// </summary>
      /// <param name="name">The name of the first matrix.</param>
      /// <param name="name2">The name of the second matrix.</param>
      /// <returns>A DimensionMismatchException object.</returns>
      internal static DimensionMismatchException RowMismatchException(string name, string name2)
      {
         return new DimensionMismatchException(DimensionType.Row, name2, DimensionType.Row, name);
      }

      /// <summary>
      /// Creates a DimensionMismatchException object for use by the
      /// ValidateColumns and ValidateColumnsForAdd methods.
      /// </summary>
      /// <param name="name">The name of the first matrix.</param>
      /// <returns>A DimensionMismatchException object.</returns>
      internal static DimensionMismatchException ColumnMismatchException(string name)
      {
         return new DimensionMismatchException(DimensionType.Column, name, DimensionType.Column);
      }

      /// <summary>
      /// Creates a DimensionMismatchException object for use by the
      /// ValidateColumns and ValidateColumnsForAdd methods.
      /// </summary>
      /// <param name="name">The name of the first matrix.</param>
      /// <param name="name2">The name of the second matrix.</param>
      /// <returns>A DimensionMismatchException object.</returns>
      internal static DimensionMismatchException ColumnMismatchException(string name, string name2)
      {
         return new DimensionMismatchException(DimensionType.Column, name, DimensionType.Column, name2);
      }

      /// <summary>
      /// Creates a DimensionMismatchException object for use by the
      /// ValidateSquare method.
      /// </summary>
      /// <param name="name">The name of the parameter.</param>
      /// <returns>A DimensionMismatchException object.</returns>
      internal static DimensionMismatchException NotSquareException(string name)
      {
         // An empty name means the check concerns this instance, not a parameter, and selects the
         // instance wording of the message.
         if (name.Length == 0)
         {
            return new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"), (Exception)null, DimensionType.Row, string.Empty, DimensionType.Column, string.Empty);
         }
         return new DimensionMismatchException(Resources.GetString("matrixNotSquare"), (Exception)null, DimensionType.Row, name, DimensionType.Column, name);
      }

      /// <summary>
      /// Creates a DimensionMismatchException object for use by the
      /// ValidateSquare method for instance methods.
      /// </summary>
      /// <returns>A DimensionMismatchException object.</returns>
      internal static DimensionMismatchException NotSquareException()
      {
         return new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"), (Exception)null, DimensionType.Row, string.Empty, DimensionType.Column, string.Empty);
      }

      /// <summary>
      /// Validates the dimensions of this matrix and the matrix to be added.
      /// </summary>
      /// <param name="transposeA">A value that indicates whether to add to this transposed matrix.</param>
      /// <param name="transposeB">A value that indicates whether to add the transposed matrix to this one.</param>
      /// <param name="matrix">The matrix to be added.</param>
      internal void ValidateDimensionsForAdd(TransposeOperation transposeA,
         TransposeOperation transposeB, Matrix matrix)
      {
         // Conjugate and None count as the same shape, as do ConjugateTranspose and Transpose.
         // Only a change of orientation matters.
         if (transposeA == TransposeOperation.None || transposeA == TransposeOperation.Conjugate)
         {
            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
            {
               if (this.columnCount != matrix.columnCount)
               {
                  throw Matrix.ColumnMismatchException("matrix");
               }
               if (this.rowCount != matrix.rowCount)
               {
                  throw Matrix.RowMismatchException("matrix");
               }
            }
            else
            {
               // One operand is transposed, so each dimension of this matrix must match the
               // opposite dimension of the other.
               if (this.columnCount != matrix.rowCount)
               {
                  throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
               }
               if (this.rowCount != matrix.columnCount)
               {
                  throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
               }
            }
         }
         else
         {
            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
            {
               if (this.columnCount != matrix.rowCount)
               {
                  throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
               }
               if (this.rowCount != matrix.columnCount)
               {
                  throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
               }
            }
            else
            {
               if (this.columnCount != matrix.columnCount)
               {
                  throw Matrix.ColumnMismatchException("matrix");
               }
               if (this.rowCount != matrix.rowCount)
               {
                  throw Matrix.RowMismatchException("matrix");
               }
            }
         }
      }

      /// <summary>
      /// Validates the dimensions of this matrix and the matrix to be multiplied.
      /// </summary>
      /// <param name="transposeA">A value indicating whether to multiply by the transpose of this matrix.</param>
      /// <param name="transposeB">A value indicating whether to multiply by the transpose of the given matrix.</param>
      /// <param name="matrix">The matrix to be multiplied.</param>
      internal void ValidateMultiply(TransposeOperation transposeA,
         TransposeOperation transposeB, Matrix matrix)
      {
         // The inner dimensions must agree. For A*B that means columns of A equal rows of B, and
         // each transpose flag swaps the dimension used on that side.
         if (transposeA == TransposeOperation.None || transposeA == TransposeOperation.Conjugate)
         {
            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
            {
               if (this.columnCount != matrix.rowCount)
               {
                  throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
               }
            }
            else
            {
               if (this.columnCount != matrix.columnCount)
               {
                  throw Matrix.ColumnMismatchException("matrix");
               }
            }
         }
         else
         {
            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
            {
               if (this.rowCount != matrix.rowCount)
               {
                  throw Matrix.RowMismatchException("matrix");
               }
            }
            else
            {
               if (this.rowCount != matrix.columnCount)
               {
                  throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
               }
            }
         }
      }

      /// <summary>
      /// Checks whether the parameters of the AddProductToVector method are OK.
      /// </summary>
      /// <param name="vector">A vector.</param>
      /// <param name="trans">A value indicating whether to transpose this matrix.</param>
      /// <param name="resultVector">A vector for storing the result.</param>
      protected void ValidateAddProductToVector(Vector vector, TransposeOperation trans,
         GeneralVector resultVector)
      {
         if ((Vector)resultVector == null)
         {
            ThrowException.ArgumentNull("resultVector");
         }
         if (vector == null)
         {
            ThrowException.ArgumentNull("vector");
         }
         // The input vector must match the columns of this matrix and the result vector its rows.
         // With a transpose flag the two are swapped.
         if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
         {
            if (vector.length != this.columnCount)
            {
               throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Row);
            }
            if (resultVector.length != this.rowCount)
            {
               throw new DimensionMismatchException(DimensionType.Length, "resultVector", DimensionType.Column);
            }
         }
         else if (trans == TransposeOperation.Transpose || trans == TransposeOperation.ConjugateTranspose)
         {
            if (vector.length != this.rowCount)
            {
               throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);
            }
            if (resultVector.length != this.columnCount)
            {
               throw new DimensionMismatchException(DimensionType.Length, "resultVector", DimensionType.Row);
            }
         }
         else
         {
            // Any other TransposeOperation value is rejected as out of range.
            ThrowException.ArgumentOutOfRange("trans");
         }
      }

      #endregion

      #region Properties

      /// <summary>
      /// Gets the row dimension (number of rows).
      /// </summary> 
      public int RowCount
      {
         get
         {
            return this.rowCount;
         }
      }

      /// <summary>
      /// Gets the column dimension (number of columns).
      /// </summary>
      public int ColumnCount
      {
         get
         {
            return this.columnCount;
         }
      }

      /// <summary>
      /// Gets a value indicating how the matrix elements are ordered.
      /// </summary>
      /// <value>The value <see cref="MatrixElementOrder.NotApplicable"/>
      /// is returned if the elements are explicitly indexed by rows and
      /// columns.</value>
      public virtual MatrixElementOrder ElementOrder
      {
         get
         {
            return MatrixElementOrder.NotApplicable;
         }
      }

      /// <summary>
      /// Gets a value indicating whether the matrix is sparse.
      /// </summary>
      public abstract bool IsSparse
      {
         get;
      }

      #endregion

      #region Methods

      /// <summary>
      /// Returns an array of matrix components (elements).
      /// </summary>
      /// <returns>A vector.</returns>
      public double[] GetComponents()
      {
         // Column-major order by default.
         return this.GetComponents(MatrixElementOrder.ColumnMajor);
      }

      /// <summary>
      /// Gets an enumerable list of the non-zero components of the matrix.
      /// </summary>
      public virtual IEnumerable<RowColumnValueTriplet> NonzeroComponents
      {
         get { return new NonzeroList(this); }
      }

      private struct NonzeroList : IEnumerable<RowColumnValueTriplet>
      {
         Matrix m;
         public NonzeroList(Matrix m) {
            this.m = m;
         }
         public IEnumerator<RowColumnValueTriplet> GetEnumerator()
         {
             return new NonzeroEnumerator(this.m);
         }

         IEnumerator IEnumerable.GetEnumerator()
         {
             return this.GetEnumerator();
         }
      }

      private struct NonzeroEnumerator : IEnumerator<RowColumnValueTriplet> {
         Matrix m;
         int row;
         int column;
         double value;

         public NonzeroEnumerator(Matrix m) {
            this.m = m;
            // Starting at -1 lets the first MoveNext land on row 0 of column 0.
            this.row = -1;
            this.column = 0;
            this.value = 0.0;
         }

         public void Reset() {
            this.row = -1;
            this.column = 0;
         }

         public bool MoveNext() {
            // Once the column index has reached columnCount, the scan is over and every later call
            // keeps returning false.
            if (this.column == this.m.columnCount)
               return false;

            while (true) {
               // Scans in column-major order. The row advances first and wraps to 0 while the
               // column steps on. In a 2x2 matrix the cells are visited as (0,0), (1,0), (0,1),
               // (1,1).
               this.row++;
               if (this.row == this.m.rowCount) {
                  this.row = 0;
                  this.column++;
               }

               // Stop when the wrap has carried the column past the last one. The column is left
               // at columnCount so that Current and later MoveNext calls see the enumeration as
               // finished.
               if (this.column == this.m.columnCount)
                  break;

               this.value = this.m.GetValue(this.row, this.column);
               // Zero cells are skipped, so a matrix of all zeros yields no triplets at all. Both
               // +0.0 and -0.0 count as zero here.
               if (this.value != 0.0)
                  return true;
            }

            return false;
         }

         object IEnumerator.Current {
            get { return this.Current; }
         }

         public RowColumnValueTriplet Current {
            get {
               // A row of -1 means MoveNext has not been called yet, because the constructor and
               // Reset both start there.
               if (this.row < 0)
                  throw Messages.EnumNotStartedException();
               // A column equal to columnCount means the scan ran off the end.
               if (this.column == this.m.columnCount)
                  throw Messages.EnumFinishedException();

               // The value comes from the cache filled by MoveNext. The matrix is not read again,
               // so a write after MoveNext is not reflected here.
               return new RowColumnValueTriplet(this.row, this.column, this.value);
            }
         }

         public void Dispose() { }
      }

      /// <summary>
      /// Returns an array of matrix components (elements).
      /// </summary>
      /// <param name="elementOrder">A value indicating in which order the
      /// matrix elements will be stored in the array.</param>
      /// <returns></returns>
      public virtual double[] GetComponents(MatrixElementOrder elementOrder)
      {
         // One slot per element, filled densely whatever the storage of the matrix. An empty
         // matrix gives an empty array.
         double[] components = new double[this.rowCount * this.columnCount];

         int k = 0;
         // Any order other than ColumnMajor is filled row by row. In a 2x3 matrix, column-major
         // gives a00,a10,a01,a11,a02,a12 and row-major gives a00,a01,a02,a10,a11,a12.
         if (elementOrder == MatrixElementOrder.ColumnMajor)
         {
            for (int column = 0; column < this.columnCount; column++)
            {
               for (int row = 0; row < this.rowCount; row++)
               {
                  components[k++] = this.GetValue(row, column);
               }
            }
         }
         else
         {
            for (int row = 0; row < this.rowCount; row++)
            {
               for (int column = 0; column < this.columnCount; column++)
               {
                  components[k++] = this.GetValue(row, column);
               }
            }
         }
         return components;
      }

      /// <summary>
      /// Returns the diagonal of the matrix as a vector.
      /// </summary>
      /// <returns>A vector containing the diagonal elements of the matrix.</returns>
      public Vector GetDiagonal()
      {
         return this.GetDiagonal(0);
      }

      /// <summary>
      /// Returns the diagonal of the matrix as a vector.
      /// </summary>
      /// <param name="index">The index of the diagonal. Zero refers to the leading
      /// diagonal. A positive index refers to a diagonal above the leading
      /// diagonal. A negative index refers to a diagonal below the leading
      /// diagonal.</param>
      /// <returns>A vector containing the diagonal elements of the matrix.</returns>
      public virtual Vector GetDiagonal(int index)
      {
         // The index may equal columnCount or -rowCount. Those diagonals lie just outside the
         // matrix and give a vector of length 0 instead of an exception.
         if (index > this.columnCount || index < -this.rowCount)
         {
            ThrowException.ArgumentOutOfRange("index");
         }
         return new DiagonalVector(this, index);
      }

      private sealed class DiagonalVector : Vector
      {
         internal Matrix matrix;
         internal int index;

         /// <summary>
         /// Length of the diagonal. In a 3x4 matrix, index 2 gives min(3, 4-2) = 2 (cells
         /// (0,2),(1,3)), and index -1 gives min(3-1, 4) = 2 (cells (1,0),(2,1)).
         /// </summary>
         internal DiagonalVector(Matrix matrix, int index)
            : base(index > 0
               ? Math.Min(matrix.rowCount, matrix.columnCount - index)
               : Math.Min(matrix.rowCount + index, matrix.columnCount))
         {
            this.matrix = matrix;
            this.index = index;
         }

         public override bool IsComponentWritable(int index)
         {
            // For an upper diagonal, component k lies at (k, index+k). Otherwise it lies at
            // (k-index, k), and since index is zero or negative that is a row shift down.
            if (this.index > 0)
            {
               return this.matrix.IsComponentWritable(index, this.index + index);
            }
            return this.matrix.IsComponentWritable(index - this.index, index);
         }

         /// <summary>
         /// The view holds no data of its own. Every read goes through the bounds-checked indexer
         /// of the parent matrix, so it always sees the current values.
         /// </summary>
         public override double GetValue(int index)
         {
            if (this.index > 0)
            {
               return this.matrix[index, this.index + index];
            }
            return this.matrix[index - this.index, index];
         }

         /// <summary>
         /// A write lands in the parent matrix. It fails in the same way the parent fails for a
         /// cell that cannot be written.
         /// </summary>
         public override void SetValue(double value, int index)
         {
            if (this.index > 0)
            {
               this.matrix[index, this.index + index] = value;
               return;
            }
            this.matrix[index - this.index, index] = value;
         }
      }

      /// <summary>
      /// Returns the trace of the matrix.
      /// </summary>
      /// <returns>The sum of all the diagonal elements of the matrix.</returns>
      public double Trace()
      {
         // Uses the leading diagonal only, so a non-square matrix sums its min(rowCount,
         // columnCount) diagonal cells. An empty matrix gives 0.
         double result = 0;
         Vector diagonal = this.GetDiagonal();
         for (int i = 0; i < diagonal.Length; i++)
         {
            result += diagonal.GetValue(i);
         }
         return result;
      }

      /// <summary>
      /// Returns a value indicating whether the component at the given location
      /// can be written using the indexer methods.
      /// </summary>
      /// <param name="row">The row of the component.</param>
      /// <param name="column">The column of the component.</param>
      /// <returns>True if the component can be written.</returns>
      public virtual bool IsComponentWritable(int row, int column)
      {
         try
         {
            // Probes the cell by writing its own value back. Only ComponentReadOnlyException
            // counts as read-only. Any other exception, including an out-of-range index, reaches
            // the caller.
            this[row, column] = this[row, column];
         }
         catch (ComponentReadOnlyException)
         {
            return false;
         }
         return true;
      }

      #endregion

      #region Access methods

      /// <summary>
      /// Gets the matrix element at the given location without checking the indices.
      /// </summary>
      /// <param name="row">The row index of the matrix element.</param>
      /// <param name="column">The column index of the matrix element.</param>
      /// <returns>The matrix element at the given location.</returns>
      public abstract double GetValue(int row, int column);

      /// <summary>
      /// Sets the matrix element at the given location without checking the indices.
      /// </summary>
      /// <param name="value">The new value of the matrix element.</param>
      /// <param name="row">The row index of the matrix element.</param>
      /// <param name="column">The column index of the matrix element.</param>
      public abstract void SetValue(double value, int row, int column);

      /// <summary>
      /// Gets the matrix element at the given location.
      /// </summary>
      /// <param name="row">The row index of the matrix element.</param>
      /// <param name="column">The column index of the matrix element.</param>
      /// <returns>The matrix element at the given location.</returns>
      public double this[int row, int column]
      {
         get
         {
            // The indexer checks bounds and then delegates to the unchecked GetValue and SetValue,
            // which derived classes implement.
            if (row < 0 || row >= this.rowCount)
            {
               ThrowException.ArgumentOutOfRange("row");
            }
            if (column < 0 || column >= this.columnCount)
            {
               ThrowException.ArgumentOutOfRange("column");
            }
            return this.GetValue(row, column);
         }
         set
         {
            if (row < 0 || row >= this.rowCount)
            {
               ThrowException.ArgumentOutOfRange("row");
            }
            if (column < 0 || column >= this.columnCount)
            {
               ThrowException.ArgumentOutOfRange("column");
            }
            this.SetValue(value, row, column);
         }
      }

      /// <summary>
      /// Gets the sub-vector of this matrix containing the values of the specified
      /// row at the given column range.
      /// </summary>
      /// <param name="row">The index of the row.</param>
      /// <param name="columnRange">A range specifying the column indices.</param>
      /// <returns>A vector containing the values of the specified row at the given
      /// column range.</returns>
      public Vector this[int row, Range columnRange]
      {
         get
         {
            return this.GetRow(row, columnRange);
         }
         set
         {
            // The cast makes this use the Vector comparison, which is also defined for a null
            // operand.
            if (value == (Vector)null)
            {
               ThrowException.ArgumentNull("value");
            }

            Vector rowVector = this.GetRow(row, columnRange);

            // The source must match the length of the view exactly; a shorter or longer vector is
            // rejected, never truncated.
            if (rowVector.Length != value.Length)
            {
               ThrowException.LengthMismatch("range");
            }

            // Copying into the view writes straight through to this matrix.
            value.CopyTo(rowVector);
         }
      }

      /// <summary>
      /// Gets the sub-matrix of this matrix equal to this matrix at the given
      /// ranges.
      /// </summary>
      /// <param name="rowRange">A range specifying the row indices.</param>
      /// <param name="columnRange">A range specifying the column indices.</param>
      /// <returns>A matrix that shares the data with this matrix, but whose
      /// values correspond to the given ranges.</returns>
      public Matrix this[Range rowRange, Range columnRange]
      {
         get
         {
            return GetSubmatrix(rowRange, columnRange);
         }
         set
         {
            if (value == null)
            {
               ThrowException.ArgumentNull("value");
            }

            // The submatrix is a view, so copying into it changes this matrix in place.
            Matrix subMatrix = this.GetSubmatrix(rowRange, columnRange);

            // Both dimensions must match exactly. The value is not broadcast or truncated to the
            // range.
            if (subMatrix.rowCount != value.rowCount)
            {
               throw Matrix.RowMismatchException("value", "range");
            }

            if (subMatrix.columnCount != value.columnCount)
            {
               throw Matrix.ColumnMismatchException("value", "range");
            }

            value.CopyTo(subMatrix);
         }
      }

      /// <summary>
      /// Gets the sub-vector of this matrix containing the values of the specified
      /// column at the given row range.
      /// </summary>
      /// <param name="rowRange">A range specifying the row indices.</param>
      /// <param name="column">The index of the column.</param>
      /// <returns>A vector containing the values of the specified column at the
      /// given row range.</returns>
      public Vector this[Range rowRange, int column]
      {
         get
         {
            return GetColumn(column, rowRange);
         }
         set
         {
            if (value == null)
            {
               ThrowException.ArgumentNull("value");
            }

            Vector columnVector = this.GetColumn(column, rowRange);

            if (columnVector.Length != value.Length)
            {
               ThrowException.LengthMismatch("range");
            }

            value.CopyTo(columnVector);
         }
      }

      #endregion

      #region Convert, copy, clone

      /// <summary>
      /// Copy this matrix into the given matrix.
      /// </summary>
      /// <param name="matrix">The target matrix.</param>
      /// <returns>The target matrix.</returns>
      public virtual Matrix CopyTo(Matrix matrix)
      {
         if (matrix == null)
         {
            ThrowException.ArgumentNull("matrix");
         }
         // The target may be larger than this matrix. Only its leading rowCount by columnCount
         // block is overwritten, and the rest is left as it was.
         if (this.rowCount > matrix.rowCount)
         {
            throw new DimensionMismatchException(
               DimensionType.Row, "matrix", Resources.GetString("dimensionMismatchNotEnoughRows"));
         }
         if (this.columnCount > matrix.columnCount)
         {
            throw new DimensionMismatchException(
               DimensionType.Column, "matrix", Resources.GetString("dimensionMismatchNotEnoughColumns"));
         }

         // The target's columns are walked in step with this matrix's own. Since the target has at
         // least columnCount columns (checked above), MoveNext always finds one to pair with each
         // source column.
         IEnumerator enumerator = matrix.Columns.GetEnumerator();

         foreach (Vector column in this.Columns)
         {
            enumerator.MoveNext();
            Vector position = (Vector)enumerator.Current;
            // Each source column is longer than or equal to nothing: the target column may be
            // longer, and whether its extra rows are left as they were depends on Vector.CopyTo.
            column.CopyTo(position);
         }

         return matrix;
      }

      /// <summary>
      /// Returns a deep copy of this matrix.
      /// </summary>
      /// <returns>A copy of this matrix.</returns>
      public Matrix Clone()
      {
         // A derived type that implements ICloneable takes over cloning completely.
         ICloneable clonable = this as ICloneable;
         if (clonable != null)
         {
            return (Matrix)clonable.Clone();
         }

         // Otherwise the data is copied in two steps: MemberwiseClone copies the fields, and
         // CloneData then replaces shared storage with copies of its own. Skipping the second step
         // would leave the two matrices writing into the same data.
         Matrix matrix = this.ShallowCopy();
         matrix.CloneData();
         return matrix;
      }

      /// <summary>
      /// Converts this matrix to a <see cref="GeneralMatrix"/> object.
      /// </summary>
      /// <returns>A copy of the current matrix object, represented by a <see cref="GeneralMatrix"/> object.</returns>
      public GeneralMatrix ToGeneralMatrix()
      {
         double[] data = GetComponents();
         // The array from GetComponents is in column-major order, which GeneralMatrix is given
         // here.
         return new GeneralMatrix(rowCount, columnCount, data, true);
      }

      /// <summary>
      /// Returns a shallow copy of the matrix.
      /// </summary>
      /// <returns>A copy of the matrix that shares the data with it.</returns>
      public Matrix ShallowCopy()
      {
         // The copy shares its storage with this matrix, so writes to either one show in both.
         return (Matrix)this.MemberwiseClone();
      }

      #endregion

      #region Rows and columns

      /// <summary>
      /// Returns a row enumerator of the matrix.
      /// </summary>
      /// <returns></returns>
      [Obsolete("Use Rows.GetEnumerator() instead.")]
      public virtual IEnumerator<Vector> GetRowEnumerator()
      {
         return new MatrixRowEnumerator(this);
      }

      private struct MatrixRowEnumerator : IEnumerator<Vector>
      {
         private Matrix matrix;
         private int row;

         public MatrixRowEnumerator(Matrix m)
         {
            this.matrix = m;
            this.row = -1;
         }

         public void Reset()
         {
            this.row = -1;
         }

         public bool MoveNext()
         {
            this.row++;
            // Past the end, the row is clamped to rowCount so that repeated MoveNext calls stay at
            // the end. Current then fails with the "finished" exception.
            if (this.row >= this.matrix.rowCount)
            {
               this.row = this.matrix.rowCount;
               return false;
            }
            return true;
         }

         object IEnumerator.Current
         {
            get
            {
               // A row outside the matrix makes GetRow throw ArgumentOutOfRangeException. That is
               // mapped to "not started" when the row is -1, and to "finished" otherwise.
               try { return matrix.GetRow(this.row, 0, this.matrix.columnCount - 1, 1); }
               catch (ArgumentOutOfRangeException) {
                  if (this.row < 0)
                     throw Messages.EnumNotStartedException();
                  else throw Messages.EnumFinishedException();
               }
            }
         }

         public Vector Current
         {
            get
            {
               try { return this.matrix.GetRow(this.row, 0, this.matrix.columnCount - 1, 1); }
               catch (ArgumentOutOfRangeException) {
                  if (this.row < 0)
                     throw Messages.EnumNotStartedException();
                  else
                     throw Messages.EnumFinishedException();
               }
            }
         }

         public void Dispose()
         {
         }
      }

      /// <summary>
      /// Gets an object that represents the collection of rows of this instance.
      /// </summary>
      public RowCollection Rows {
         get { return new RowCollection(this); }
      }

      /// <summary>
      /// Gets an object that represents the collection of columns of this instance.
      /// </summary>
      public ColumnCollection Columns
      {
         get { return new ColumnCollection(this); }
      }

      /// <summary>
      /// Returns a column enumerator of the matrix.
      /// </summary>
      /// <returns></returns>
      [Obsolete("Use Columns.GetEnumerator() instead.")]
      public virtual IEnumerator<Vector> GetColumnEnumerator()
      {
         return new MatrixColumnEnumerator(this);
      }

      private struct MatrixColumnEnumerator : IEnumerator<Vector>
      {
         private Matrix matrix;
         private int column;

         public MatrixColumnEnumerator(Matrix m)
         {
            this.matrix = m;
            this.column = -1;
         }

         public void Reset()
         {
            this.column = -1;
         }

         public bool MoveNext()
         {
            this.column++;
            // This enumerator tests for equality with columnCount to detect the end; the row
            // enumerator tests for greater or equal.
            if (this.column == this.matrix.columnCount)
            {
               return false;
            }
            return true;
         }

         object IEnumerator.Current
         {
            get
            {
               // A column outside the matrix is detected through GetRow/GetColumn bounds checks
               // and reported as an enumerator state instead of an argument error.
               try { return matrix.GetColumn(this.column, 0, this.matrix.rowCount - 1, 1); }
               catch (ArgumentOutOfRangeException) {
                  if (this.column < 0)
                     throw Messages.EnumNotStartedException();
                  else throw Messages.EnumFinishedException();
               }
            }
         }

         public Vector Current
         {
            get
            {
               try {
                  return matrix.GetColumn(this.column, 0, this.matrix.rowCount - 1, 1);
               }
               catch (ArgumentOutOfRangeException) {
                  if (this.column < 0)
                     throw Messages.EnumNotStartedException();
                  else throw Messages.EnumFinishedException();
               }
            }
         }

         public void Dispose()
         {
         }
      }

      /// <summary>
      /// Returns the Nth row of the matrix.
      /// </summary>
      /// <param name="row">The index of the row to be returned (between zero and RowCount -1).</param>
      /// <returns>The Nth row of the matrix.</returns>
      public Vector GetRow(int row)
      {
         // Covers every column with stride 1.
         return this.GetRow(row, 0, columnCount - 1, 1);
      }

      /// <summary>
      /// Returns a range of row values of the matrix.
      /// </summary>
      /// <param name="row">The index of the row to be returned (between zero and RowCount -1).</param>
      /// <param name="startColumn">The index of the first column of the range (between zero and ColumnCount-1).</param>
      /// <param name="endColumn">The index of the last column of the range (between zero and ColumnCount-1).</param>
      /// <returns>The values of the given row in the given column range.</returns>
      public Vector GetRow(int row, int startColumn, int endColumn)
      {
         return this.GetRow(row, startColumn, endColumn, 1);
      }

      /// <summary>
      /// Returns a range of row values of the matrix.
      /// </summary>
      /// <param name="row">The index of the row to be returned (between zero and RowCount -1).</param>
      /// <param name="columnRange">The range of columns to be returned.</param>
      /// <returns>The values of the given row in the given column range.</returns>
      public Vector GetRow(int row, Range columnRange)
      {
         // Range.All is handled first, because its start and end indices are not meant to be
         // checked against this matrix.
         if (columnRange == Range.All)
            return this.GetRow(row, 0, columnCount - 1, 1);

         // Both ends must lie inside the matrix. The stride is passed on without being checked.
         if (columnRange.StartIndex < 0 || columnRange.StartIndex >= this.columnCount)
         {
            ThrowException.ArgumentOutOfRange("columnRange");
         }
         if (columnRange.EndIndex < 0 || columnRange.EndIndex >= this.columnCount)
         {
            ThrowException.ArgumentOutOfRange("columnRange");
         }

         return this.GetRow(row, columnRange.StartIndex, columnRange.EndIndex,
            columnRange.Stride);
      }

      private sealed class RowVector : Vector
      {
         internal Matrix matrix;
         internal int row;
         internal int startColumn;
         /// <summary>
         /// Every RowVector sets this field in its constructor, and the index arithmetic below
         /// reads it.
         /// </summary>
         internal new int stride = 1;

         /// <summary>
         /// Number of components: 1 + (end - start) / stride, using integer division. Columns 1 to
         /// 6 with stride 2 give 1 + 5/2 = 3 components, at columns 1, 3 and 5. Column 6 is not
         /// included.
         /// </summary>
         internal RowVector(Matrix m, int row, int startColumn, int endColumn,
            int columnStride)
            : base(1 + (endColumn - startColumn) / columnStride)
         {
            this.matrix = m;
            this.row = row;
            this.startColumn = startColumn;
            this.stride = columnStride;
         }

         public override bool IsComponentWritable(int index)
         {
            // Component k maps to column startColumn + k*stride of the fixed row.
            return matrix.IsComponentWritable(this.row, this.startColumn + index * stride);
         }

         /// <summary>
         /// Reads go through the bounds-checked indexer of the parent matrix.
         /// </summary>
         public override double GetValue(int index)
         {
            return this.matrix[this.row, this.startColumn + index * stride];
         }

         public override void SetValue(double value, int index)
         {
            this.matrix[this.row, this.startColumn + index * stride] = value;
         }
      }

      /// <summary>
      /// Returns a range of row values of the matrix.
      /// </summary>
      /// <param name="row">The index of the row to be returned (between zero and RowCount -1).</param>
      /// <param name="startColumn">The index of the first column of the range (between zero and ColumnCount-1).</param>
      /// <param name="endColumn">The index of the last column of the range (between zero and ColumnCount-1).</param>
      /// <param name="columnStride">The increment between two column indices so
      /// that adjacent elements can be skipped.</param>
      /// <returns>The values of the given row in the given column range.</returns>
      public virtual Vector GetRow(int row, int startColumn, int endColumn, int columnStride)
      {
         // Only the row and the two ends are checked here. The view is built lazily and holds a
         // reference to this matrix, not a copy.
         if (row < 0 || row >= this.rowCount)
         {
            ThrowException.ArgumentOutOfRange("row");
         }
         if (startColumn < 0 || startColumn >= this.columnCount)
         {
            ThrowException.ArgumentOutOfRange("startColumn");
         }
         if (endColumn < 0 || endColumn >= this.columnCount)
         {
            ThrowException.ArgumentOutOfRange("endColumn");
         }

         return new RowVector(this, row, startColumn, endColumn, columnStride);
      }

      /// <summary>
      /// Returns the Nth column of the matrix.
      /// </summary>
      /// <param name="column">The index of the column to be returned (between zero and ColumnCount -1).</param>
      /// <returns>The Nth column of the matrix.</returns>
      public Vector GetColumn(int column)
      {
         return this.GetColumn(column, 0, this.rowCount - 1, 1);
      }

      /// <summary>
      /// Returns a range of column values of the matrix.
      /// </summary>
      /// <param name="column">The index of the column to return.</param>
      /// <param name="startRow">The first row of the range.</param>
      /// <param name="endRow">The last row of the range.</param>
      /// <returns>The values of the given column in the row range.</returns>
      public Vector GetColumn(int column, int startRow, int endRow)
      {
         return this.GetColumn(column, startRow, endRow, 1);
      }

      /// <summary>
      /// Returns a range of column values of the matrix.
      /// </summary>
      /// <param name="column">The index of the column to be returned (between zero and ColumnCount -1).</param>
      /// <param name="startRow">The index of the first row of the range (between zero and RowCount-1).</param>
      /// <param name="endRow">The index of the last row of the range (between zero and RowCount-1).</param>
      /// <param name="rowStride">The increment between two row indices so
      /// that adjacent elements can be skipped.</param>
      /// <returns>The values of the given column in the row range.</returns>
      public virtual Vector GetColumn(int column, int startRow, int endRow, int rowStride)
      {
         if (column < 0 || column >= this.columnCount)
         {
            ThrowException.ArgumentOutOfRange("column");
         }
         if (startRow < 0 || startRow >= this.rowCount)
         {
            ThrowException.ArgumentOutOfRange("startRow");
         }
         if (endRow < 0 || endRow >= this.rowCount)
         {
            ThrowException.ArgumentOutOfRange("endRow");
         }

         return new ColumnVector(this, column, startRow, endRow, rowStride);
      }

      private sealed class ColumnVector : Vector
      {
         internal Matrix matrix;
         internal int column;
         internal int startRow;
         internal int rowStride;

         /// <summary>
         /// Same length rule as RowVector: rows 0 to 4 with stride 2 give 1 + 4/2 = 3 components,
         /// at rows 0, 2 and 4.
         /// </summary>
         internal ColumnVector(Matrix m, int column, int startRow, int endRow,
            int rowStride)
            : base(1 + (endRow - startRow) / rowStride)
         {
            this.matrix = m;
            this.column = column;
            this.startRow = startRow;
            this.rowStride = rowStride;
         }

         public override bool IsComponentWritable(int index)
         {
            return matrix.IsComponentWritable(startRow + index * this.rowStride, column);
         }

         /// <summary>
         /// This view uses the unchecked GetValue and SetValue. It relies on the bounds checks made
         /// in GetColumn when the view was built.
         /// </summary>
         public override double GetValue(int index)
         {
            return this.matrix.GetValue(startRow + index * this.rowStride, this.column);
         }

         public override void SetValue(double value, int index)
         {
            this.matrix.SetValue(value, startRow + index * this.rowStride, this.column);
         }
      }

      /// <summary>
      /// Returns a range of column values of the matrix.
      /// </summary>
      /// <param name="column">The index of the column to return.</param>
      /// <param name="rowRange">The range of rows to return.</param>
      /// <returns>The values of the given column in the row range.</returns>
      public Vector GetColumn(int column, Range rowRange)
      {
         // Range.All is expanded before any bounds check, in the same way as in GetRow.
         if (rowRange == Range.All)
            return this.GetColumn(column, 0, rowCount - 1, 1);

         if (rowRange.StartIndex < 0 || rowRange.StartIndex >= this.rowCount)
         {
            ThrowException.ArgumentOutOfRange("rowRange");
         }
         if (rowRange.EndIndex < 0 || rowRange.EndIndex >= this.rowCount)
         {
            ThrowException.ArgumentOutOfRange("rowRange");
         }

         return this.GetColumn(column, rowRange.StartIndex, rowRange.EndIndex, rowRange.Stride);
      }

      #endregion

      #region Submatrices and Views

      /// <summary>
      /// Returns a submatrix view of this matrix.
      /// </summary>
      /// <param name="rowRange">The ranges of rows to use.</param>
      /// <param name="columnRange">The ranges of columns to use.</param>
      /// <param name="transposeOperation">A value that determines whether to
      /// return a view of the original matrix or its transpose.</param>
      /// <returns>A matrix view of a subrange of rows and columns.</returns>
      public Matrix GetSubmatrix(Range rowRange, Range columnRange, TransposeOperation transposeOperation) {
         // Range.All becomes the full index span with stride 1. An explicit range must have both
         // ends inside the matrix.
         if (rowRange == Range.All)
            rowRange = new Range(0, this.rowCount - 1, 1);
         else {
            if (rowRange.StartIndex < 0 || rowRange.StartIndex >= this.rowCount) {
               ThrowException.ArgumentOutOfRange("rowRange");
            }
            if (rowRange.EndIndex < 0 || rowRange.EndIndex >= this.rowCount) {
               ThrowException.ArgumentOutOfRange("rowRange");
            }
         }

         if (columnRange == Range.All)
            columnRange = new Range(0, this.columnCount - 1, 1);
         else {
            if (columnRange.StartIndex < 0 || columnRange.StartIndex >= this.columnCount) {
               ThrowException.ArgumentOutOfRange("columnRange");
            }
            if (columnRange.EndIndex < 0 || columnRange.EndIndex >= this.columnCount) {
               ThrowException.ArgumentOutOfRange("columnRange");
            }
         }

         // The checks here repeat those in the overload called next. The ranges passed on are
         // already expanded.
         return GetSubmatrix(rowRange.StartIndex, rowRange.EndIndex, rowRange.Stride,
            columnRange.StartIndex, columnRange.EndIndex, columnRange.Stride,
            transposeOperation);
      }

      /// <summary>
      /// Returns a submatrix view of this matrix.
      /// </summary>
      /// <param name="rowRange">The ranges of rows to use.</param>
      /// <param name="columnRange">The ranges of columns to use.</param>
      /// <returns>A matrix view of a subrange of rows and columns.</returns>
      public Matrix GetSubmatrix(Range rowRange, Range columnRange)
      {
         if (rowRange == Range.All) {
            rowRange = new Range(0, this.rowCount - 1, 1);
         }
         else {
            if (rowRange.StartIndex < 0 || rowRange.StartIndex >= this.rowCount) {
               ThrowException.ArgumentOutOfRange("rowRange");
            }
            if (rowRange.EndIndex < 0 || rowRange.EndIndex >= this.rowCount) {
               ThrowException.ArgumentOutOfRange("rowRange");
            }
         }

         if (columnRange == Range.All) {
            columnRange = new Range(0, this.columnCount - 1, 1);
         }
         else {
            if (columnRange.StartIndex < 0 || columnRange.StartIndex >= this.columnCount) {
               ThrowException.ArgumentOutOfRange("columnRange");
            }
            if (columnRange.EndIndex < 0 || columnRange.EndIndex >= this.columnCount) {
               ThrowException.ArgumentOutOfRange("columnRange");
            }
         }

         return GetSubmatrix(rowRange.StartIndex, rowRange.EndIndex, rowRange.Stride,
            columnRange.StartIndex, columnRange.EndIndex, columnRange.Stride, TransposeOperation.None);
      }

      /// <summary>
      /// Returns a submatrix view of this matrix.
      /// </summary>
      /// <param name="startRow">The index of the first row.</param>
      /// <param name="endRow">The index of the last row.</param>
      /// <param name="startColumn">The index of the first column.</param>
      /// <param name="endColumn">The index of the last column.</param>
      /// <returns>A matrix view of a subrange of rows and columns.</returns>
      public Matrix GetSubmatrix(int startRow, int endRow, int startColumn, int endColumn)
      {
         return this.GetSubmatrix(startRow, endRow, 1,
            startColumn, endColumn, 1, TransposeOperation.None);
      }

      /// <summary>
      /// Returns a submatrix view of this matrix.
      /// </summary>
      /// <param name="startRow">The index of the first row.</param>
      /// <param name="endRow">The index of the last row.</param>
      /// <param name="rowStride">The row stride of the submatrix.</param>
      /// <param name="startColumn">The index of the first column.</param>
      /// <param name="endColumn">The index of the last column.</param>
      /// <param name="columnStride">The column stride of the submatrix.</param>
      /// <param name="transposeOperation">A value that determines whether to
      /// return a view of the original matrix or its transpose.</param>
      /// <returns>A matrix view of a subrange of rows and columns.</returns>
      public virtual Matrix GetSubmatrix(int startRow, int endRow, int rowStride,
         int startColumn, int endColumn, int columnStride,
         TransposeOperation transposeOperation)
      {
         if (startRow < 0 || startRow >= this.rowCount)
         {
            ThrowException.ArgumentOutOfRange("startRow");
         }
         if (endRow < 0 || endRow >= this.rowCount)
         {
            ThrowException.ArgumentOutOfRange("endRow");
         }
         if (startColumn < 0 || startColumn >= this.columnCount)
         {
            ThrowException.ArgumentOutOfRange("startColumn");
         }
         if (endColumn < 0 || endColumn >= this.columnCount)
         {
            ThrowException.ArgumentOutOfRange("endColumn");
         }

         // The result is a view over this matrix, so writes through it change this matrix.
         return new MatrixView(this, startRow, endRow, rowStride,
            startColumn, endColumn, columnStride, transposeOperation);
      }

      /// <summary>
      /// Returns a transposed view of this matrix.
      /// </summary>
      /// <returns>A transposed matrix view.</returns>
      public virtual Matrix Transpose()
      {
         // A view, not a copy. Writing to the transpose writes to this matrix.
         return new MatrixView(this, TransposeOperation.Transpose);
      }

      #endregion

      #region Work set to zero

      /// <summary>
      /// Sets all the components of this matrix to zero.
      /// </summary>
      public void SetToZero()
      {
         // Works column by column through the views, so each column's own SetToZero does the
         // clearing.
         foreach (Vector vector in this.Columns)
            vector.SetToZero();
      }

      #endregion

      #region Norms

      /// <summary>
      /// Computes a norm on the matrix.
      /// </summary>
      /// <param name="norm">The norm to be computed.</param>
      /// <returns></returns>
      [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The catch-all is to avoid the exception in \"case\".")]
      protected virtual double NormInternal(MatrixNorm norm)
      {
         double longest;
         switch (norm) {
            // Frobenius norm: square root of the sum of the squared column norms. For
            // [[3,0],[0,4]] that is sqrt(9+16) = 5.
            case MatrixNorm.Frobenius:
               double sum = 0.0;
               foreach (Vector column in this.Columns) {
                  sum += column.NormSquared();
               }
               return Math.Sqrt(sum);
            case MatrixNorm.OneNorm:
               // One-norm: the largest column 1-norm. For [[1,-2],[3,4]] the columns give 4 and 6,
               // so the result is 6.
               longest = 0.0;
               foreach (Vector column in this.Columns) {
                  double norm2 = column.Norm(1);
                  if (norm2 > longest)
                  {
                     longest = norm2;
                  }
               }
               return longest;
            case MatrixNorm.InfinityNorm:
               // Infinity norm: the largest row 1-norm. For [[1,-2],[3,4]] the rows give 3 and 7,
               // so the result is 7.
               longest = 0.0;
               foreach (Vector row in this.Rows) {
                  double norm2 = row.Norm(1);
                  if (norm2 > longest) {
                     longest = norm2;
                  }
               }
               return longest;
            case MatrixNorm.Maximum:
               // Maximum norm: the largest absolute value of any element.
               longest = 0.0;
               foreach (Vector column in this.Columns) {
                  double norm2 = column.AbsoluteMax();
                  if (norm2 > longest) {
                     longest = norm2;
                  }
               }
               return longest;
            default:
               ThrowException.ArgumentOutOfRange("norm");
               // Only reached after the throw helper. The return satisfies the compiler.
               return double.NaN;
         }
      }

      /// <summary>
      /// Returns the Frobenius norm, i.e. the square root of the sum of squares
      /// of the matrix components.
      /// </summary>
      public double FrobeniusNorm()
      {
         return this.NormInternal(MatrixNorm.Frobenius);
      }

      /// <summary>
      /// Returns the one-norm of the matrix, i.e., the maximum column sum.
      /// </summary>
      public double OneNorm()
      {
         return this.NormInternal(MatrixNorm.OneNorm);
      }

      /// <summary>
      /// Returns the two-norm of the matrix, i.e., the largest singular value.
      /// </summary>
      public double TwoNorm()
      {
         // An empty matrix would give no singular values to index, so it returns 0 before the
         // decomposition is built.
         if (this.rowCount == 0 || this.columnCount == 0)
         {
            return 0;
         }
         SingularValueDecomposition svd = new SingularValueDecomposition(this, SingularValueDecompositionFactors.SingularValues);
         // Element 0 is taken as the largest singular value.
         return svd.SingularValues[0];
      }

      /// <summary>
      /// Returns the infinity-norm of the matrix, i.e., the maximum row sum.
      /// </summary>
      public double InfinityNorm()
      {
         return this.NormInternal(MatrixNorm.InfinityNorm);
      }

      #endregion

      #region Matrix operations

      #region Addition

      /// <summary>
      /// Adds one matrix to another.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>A new matrix, containing the results of the addition of
      /// the two given matrices.</returns>
      public static Matrix Add(Matrix matrix1, Matrix matrix2)
      {
         if (matrix1 == null)
            ThrowException.ArgumentNull("matrix1");
         if (matrix2 == null)
            ThrowException.ArgumentNull("matrix2");

         // Addition and subtraction share one routine, with factor +1 or -1 applied to the second
         // matrix.
         return matrix1.Add(TransposeOperation.None, TransposeOperation.None, 1.0, matrix2);
      }

      /// <summary>
      /// Subtracts one matrix from another.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>A new matrix, containing the results of the subtraction of
      /// the second matrix from the first.</returns>
      public static Matrix Subtract(Matrix matrix1, Matrix matrix2)
      {
         if (matrix1 == null)
            ThrowException.ArgumentNull("matrix1");
         if (matrix2 == null)
            ThrowException.ArgumentNull("matrix2");

         return matrix1.Add(TransposeOperation.None, TransposeOperation.None, -1.0, matrix2);
      }

      /// <summary>
      /// Adds one matrix to another.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>A new matrix, containing the results of the addition of
      /// the two given matrices.</returns>
      public static Matrix operator +(Matrix matrix1, Matrix matrix2)
      {
         if (matrix1 == null)
            ThrowException.ArgumentNull("matrix1");
         if (matrix2 == null)
            ThrowException.ArgumentNull("matrix2");

         return matrix1.Add(TransposeOperation.None, TransposeOperation.None, 1.0, matrix2);
      }

      /// <summary>
      /// Subtracts one matrix from another.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>A new matrix, containing the results of the subtraction of
      /// the second matrix from the first.</returns>
      public static Matrix operator -(Matrix matrix1, Matrix matrix2)
      {
         if (matrix1 == null)
            ThrowException.ArgumentNull("matrix1");
         if (matrix2 == null)
            ThrowException.ArgumentNull("matrix2");

         return matrix1.Add(TransposeOperation.None, TransposeOperation.None, -1.0, matrix2);
      }

      /// <summary>
      /// Adds another matrix to this one.
      /// </summary>
      /// <param name="transposeA">A value indicating whether to add to this transposed matrix.</param>
      /// <param name="transposeB">A value indicating whether to add the transposed matrix to this one.</param>
      /// <param name="factor">A factor which the given matrix will be multiplied with.</param>
      /// <param name="matrix">The matrix to be added.</param>
      public virtual Matrix Add(TransposeOperation transposeA, TransposeOperation transposeB, double factor, Matrix matrix)
      {
         if (matrix == null)
         {
            ThrowException.ArgumentNull("matrix");
         }

         // The dimensions are checked against the transposed shapes before any result is
         // allocated.
         this.ValidateDimensionsForAdd(transposeA, transposeB, matrix);

         GeneralMatrix newMatrix;

         // Conjugate and None are treated alike, as are ConjugateTranspose and Transpose, because
         // the elements are real.
         if (transposeA == TransposeOperation.None || transposeA == TransposeOperation.Conjugate)
         {
            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
            {
               // The result is always a new GeneralMatrix. Neither operand is changed.
               newMatrix = new GeneralMatrix(this.rowCount, this.columnCount);

               for (int i = 0; i < columnCount; i++)
               {
                  Vector resultColumn = newMatrix.GetColumn(i);
                  this.GetColumn(i).CopyTo(resultColumn);
                  resultColumn.Add(factor, matrix.GetColumn(i));
               }
            }
            else
            {
               newMatrix = new GeneralMatrix(this.rowCount, this.columnCount);

               for (int i = 0; i < columnCount; i++)
               {
                  Vector resultColumn = newMatrix.GetColumn(i);
                  this.GetColumn(i).CopyTo(resultColumn);
                  // Column i of the result is column i of this plus factor times row i of the
                  // other matrix, which is column i of its transpose.
                  resultColumn.Add(factor, matrix.GetRow(i));
               }
            }
         }
         else
         {
            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
            {
               // With this matrix transposed, the result has columnCount rows and rowCount
               // columns.
               newMatrix = new GeneralMatrix(this.columnCount, this.rowCount);

               // Column i of the result is row i of this matrix plus factor times column i of the
               // other matrix.
               for (int i = 0; i < this.rowCount; i++)
               {
                  Vector resultColumn = newMatrix.GetColumn(i);
                  this.GetRow(i).CopyTo(resultColumn);
                  resultColumn.Add(factor, matrix.GetColumn(i));
               }
            }
            else
            {
               newMatrix = new GeneralMatrix(this.columnCount, this.rowCount);

               // With both transposed, row i of the result is built from column i of each operand.
               // This fills (A + f*B) transposed.
               for (int i = 0; i < this.columnCount; i++)
               {
                  Vector resultRow = newMatrix.GetRow(i);
                  this.GetColumn(i).CopyTo(resultRow);
                  resultRow.Add(factor, matrix.GetColumn(i));
               }
            }
         }

         return newMatrix;
      }

      #endregion

      #region Multiplication

      /// <summary>
      /// Multiplies two matricies componentwise.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>A new matrix whose components are equal to the products
      /// of the corresponding components of the given matrices.</returns>
      public static Matrix ComponentwiseMultiply(Matrix matrix1, Matrix matrix2)
      {
         if (matrix1 == null)
         {
            ThrowException.ArgumentNull("matrix1");
         }
         if (matrix2 == null)
         {
            ThrowException.ArgumentNull("matrix2");
         }
         if (matrix1.rowCount != matrix2.rowCount)
         {
            throw Matrix.RowMismatchException("matrix1", "matrix2");
         }
         if (matrix1.columnCount != matrix2.columnCount)
         {
            throw Matrix.ColumnMismatchException("matrix1", "matrix2");
         }

         // The left operand is cloned so that the in-place instance method leaves both inputs
         // unchanged.
         Matrix result = matrix1.Clone();
         return result.ComponentwiseMultiply(matrix2);
      }

      /// <summary>
      /// Divides two matrices componentwise.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>A new matrix whose components are equal to the quotients
      /// of the corresponding components of the given matrices.</returns>
      public static Matrix ComponentwiseDivide(Matrix matrix1, Matrix matrix2)
      {
         if (matrix1 == null)
         {
            ThrowException.ArgumentNull("matrix1");
         }
         if (matrix2 == null)
         {
            ThrowException.ArgumentNull("matrix2");
         }
         if (matrix1.rowCount != matrix2.rowCount)
         {
            throw Matrix.RowMismatchException("matrix1", "matrix2");
         }
         if (matrix1.columnCount != matrix2.columnCount)
         {
            throw Matrix.ColumnMismatchException("matrix1", "matrix2");
         }

         // Zero divisors follow IEEE rules and give infinity or NaN, not an exception.
         Matrix result = matrix1.Clone();
         return result.ComponentwiseDivide(matrix2);
      }

      /// <summary>
      /// Multiplies this matrix componentwise with another and stores the resutlt
      /// in this matrix.
      /// </summary>
      /// <param name="matrix">The matrix to multiply with.</param>
      /// <returns>This matrix.</returns>
      public virtual Matrix ComponentwiseMultiply(Matrix matrix)
      {
         if (matrix == null)
         {
            ThrowException.ArgumentNull("matrix");
         }
         if (rowCount != matrix.rowCount)
         {
            throw Matrix.RowMismatchException("matrix");
         }
         if (columnCount != matrix.columnCount)
         {
            throw Matrix.ColumnMismatchException("matrix");
         }

         for (int row = 0; row < rowCount; row++)
         {
            for (int column = 0; column < columnCount; column++)
            {
               // Writes back into this matrix. It fails if a cell of this matrix cannot be
               // written.
               this.SetValue(this.GetValue(row, column) * matrix.GetValue(row, column), row, column);
            }
         }
         return this;
      }

      /// <summary>
      /// Divides this matrix by another componentwise and stores the resutlt
      /// in this matrix.
      /// </summary>
      /// <param name="matrix">The matrix to divide by.</param>
      /// <returns>This matrix.</returns>
      public virtual Matrix ComponentwiseDivide(Matrix matrix)
      {
         if (matrix == null)
         {
            ThrowException.ArgumentNull("matrix");
         }
         if (rowCount != matrix.rowCount)
         {
            throw Matrix.RowMismatchException("matrix");
         }
         if (columnCount != matrix.columnCount)
         {
            throw Matrix.ColumnMismatchException("matrix");
         }

         for (int row = 0; row < rowCount; row++)
         {
            for (int column = 0; column < columnCount; column++)
            {
               this.SetValue(this.GetValue(row, column) / matrix.GetValue(row, column), row, column);
            }
         }
         return this;
      }

      /// <summary>
      /// Multiplies this matrix with the given factor.
      /// </summary>
      /// <param name="factor">The number to multiply the matrix with.</param>
      /// <returns>This matrix.</returns>
      public virtual Matrix Multiply(double factor)
      {
         // Scales in place and returns this instance, so the static and operator forms clone
         // first.
         foreach (Vector column in this.Columns)
            column.Multiply(factor);
         return this;
      }

      private struct VectorPair
      {
         Vector v1;
         Vector v2;

         public VectorPair(Vector v1, Vector v2) {
            this.v1 = v1;
            this.v2 = v2;
         }

         public Vector Vector1 {
            get { return this.v1; }
         }

         public Vector Vector2 {
            get { return this.v2; }
         }
      }

      /// <summary>
      /// Pairs two sequences item by item, so vectors from two matrices can be walked together in
      /// one foreach.
      /// </summary>
      private struct VectorCollectionPair : IEnumerable<VectorPair>
      {
         IEnumerable list1;
         IEnumerable list2;

         public VectorCollectionPair(IEnumerable list1, IEnumerable list2)
         {
            this.list1 = list1;
            this.list2 = list2;
         }

         public IEnumerator<VectorPair> GetEnumerator()
         {
            return new VectorPairEnumerator(this.list1, this.list2);
         }

         IEnumerator IEnumerable.GetEnumerator()
         {
            return this.GetEnumerator();
         }
      }

      private struct VectorPairEnumerator : IEnumerator<VectorPair>
      {
         IEnumerator list1;
         IEnumerator list2;

         public VectorPairEnumerator(IEnumerable list1, IEnumerable list2) {
            this.list1 = list1.GetEnumerator();
            this.list2 = list2.GetEnumerator();
         }

         public void Reset()
         {
            this.list1.Reset();
            this.list2.Reset();
         }

         public bool MoveNext()
         {
            // Ends as soon as either sequence ends. Because of the short-circuit, the second one
            // is not advanced when the first is already exhausted.
            return this.list1.MoveNext() && this.list2.MoveNext();
         }

         object IEnumerator.Current
         {
            get { return this.Current; }
         }

         public VectorPair Current
         {
            // Both items are cast to Vector. Each sequence must therefore yield vectors.
            get { return new VectorPair((Vector)this.list1.Current, (Vector)this.list2.Current); }
         }

         public void Dispose()
         {
         }
      }

      /// <summary>
      /// Multiplies this matrix by another matrix from the left or from the right.
      /// </summary>
      /// <param name="side">A value that indicates whether to multiply from
      /// the left or from the right side.</param>
      /// <param name="transposeA">A value indicating whether to multiply by the transpose of this matrix.</param>
      /// <param name="transposeB">A value indicating whether to multiply by the transpose of the given matrix.</param>
      /// <param name="matrix">The matrix to be multiplied with.</param>
      /// <returns>A new matrix, representing the result of the multiplication.</returns>
      public virtual Matrix Multiply(MatrixOperationSide side, TransposeOperation transposeA, TransposeOperation transposeB, Matrix matrix)
      {
         if (matrix == null)
         {
            ThrowException.ArgumentNull("matrix");
         }

         if (side == MatrixOperationSide.Left)
         {
            // A left product B*A is computed as B multiplied on the right by this matrix. The
            // transpose flags are swapped so that each one stays with its own matrix.
            return matrix.Multiply(MatrixOperationSide.Right, transposeB, transposeA, this);
         }

         // Dimensions are checked only on the right-side path, since the left-side path re-enters
         // here with the roles swapped.
         this.ValidateMultiply(transposeA, transposeB, matrix);
         GeneralMatrix newMatrix;

         if (transposeA == TransposeOperation.None || transposeA == TransposeOperation.Conjugate)
         {
            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
            {
               // Column j of A*B is A times column j of B, computed with beta 0 so that whatever
               // the new column held before is overwritten.
               newMatrix = new GeneralMatrix(rowCount, matrix.columnCount);
               int j = 0;

               foreach (GeneralVector column in (ColumnCollection)newMatrix.Columns) {
                  Vector otherColumn = matrix.GetColumn(j++);
                  this.AddProductToVector(1.0, otherColumn,
                     TransposeOperation.None, 0.0, column);
               }
            }
            else
            {
               // For A times B transposed, column j of the result is A times row j of B.
               newMatrix = new GeneralMatrix(this.rowCount, matrix.rowCount);
               foreach (var pair in new VectorCollectionPair(matrix.Rows, newMatrix.Columns))
                 this.AddProductToVector(1.0, pair.Vector1,
                     TransposeOperation.None, 0.0, (GeneralVector)pair.Vector2);
            }
         }
         else
         {
            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
            {
               // For A transposed times B, each column of B is multiplied by A transposed.
               newMatrix = new GeneralMatrix(this.columnCount, matrix.columnCount);
               foreach (var pair in new VectorCollectionPair(matrix.Columns, newMatrix.Columns))
                  this.AddProductToVector(1.0, pair.Vector1,
                     TransposeOperation.Transpose, 0.0, (GeneralVector)pair.Vector2);
            }
            else
            {
               // For A transposed times B transposed, each row of B is multiplied by A transposed.
               newMatrix = new GeneralMatrix(this.columnCount, matrix.rowCount);
               foreach (var pair in new VectorCollectionPair(matrix.Rows, newMatrix.Columns))
                  this.AddProductToVector(1.0, pair.Vector1,
                     TransposeOperation.Transpose, 0.0, (GeneralVector)pair.Vector2);
            }
         }

         return newMatrix;
      }

      /// <summary>
      /// Multiplies the two given matrices.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>A matrix whose value is equal to the
      /// product of the given matrices.</returns>
      public static Matrix Multiply(Matrix matrix1, Matrix matrix2)
      {
         if (matrix1 == null)
         {
            ThrowException.ArgumentNull("matrix1");
         }
         if (matrix2 == null)
         {
            ThrowException.ArgumentNull("matrix2");
         }

         return matrix1.Multiply(MatrixOperationSide.Right, TransposeOperation.None, TransposeOperation.None, matrix2);
      }

      /// <summary>
      /// Scales the rows of the matrix by the given factors.
      /// </summary>
      /// <param name="factors">A vector containing scaling factors.</param>
      /// <returns>This matrix.</returns>
      public Matrix ScaleRows(Vector factors)
      {
         if (factors == null)
         {
            ThrowException.ArgumentNull("factors");
         }
         // One factor per row is required. Row i is scaled in place by factors[i].
         if (factors.Length != rowCount)
         {
            throw new DimensionMismatchException(DimensionType.Length, "factors", DimensionType.Row);
         }

         int i = 0;
         foreach (Vector row in this.Rows)
            row.Multiply(factors.GetValue(i++));

         return this;
      }

      /// <summary>
      /// Scales the columns of the matrix by the given factors.
      /// </summary>
      /// <param name="factors">A vector containing scaling factors.</param>
      /// <returns>This matrix.</returns>
      public Matrix ScaleColumns(Vector factors)
      {
         if (factors == null)
         {
            ThrowException.ArgumentNull("factors");
         }
         if (factors.Length != columnCount)
         {
            throw new DimensionMismatchException(DimensionType.Length, "factors", DimensionType.Column);
         }

         int i = 0;
         foreach (Vector column in this.Columns)
            column.Multiply(factors.GetValue(i++));

         return this;
      }

      /// <summary>
      /// Scales the rows of the matrix by the multiplicative inverse of the given factors.
      /// </summary>
      /// <param name="factors">A vector containing scaling factors.</param>
      /// <returns>This matrix.</returns>
      public Matrix UnscaleRows(Vector factors)
      {
         if (factors == null)
         {
            ThrowException.ArgumentNull("factors");
         }
         if (factors.Length != rowCount)
         {
            throw new DimensionMismatchException(DimensionType.Length, "factors", DimensionType.Row);
         }

         int i = 0;
         // A zero factor makes 1/0 infinity, so that row becomes infinities or NaN rather than
         // raising an error.
         foreach (Vector row in this.Rows)
            row.Multiply(1.0 / factors.GetValue(i++));

         return this;
      }

      /// <summary>
      /// Scales the columns of the matrix by the multiplicative inverse of the given factors.
      /// </summary>
      /// <param name="factors">A vector containing scaling factors.</param>
      /// <returns>This matrix.</returns>
      public Matrix UnscaleColumns(Vector factors)
      {
         if (factors == null)
         {
            ThrowException.ArgumentNull("factors");
         }
         if (factors.Length != columnCount)
         {
            throw new DimensionMismatchException(DimensionType.Length, "factors", DimensionType.Column);
         }

         int i = 0;
         foreach (Vector column in this.Columns)
            column.Multiply(1.0 / factors.GetValue(i++));

         return this;
      }

      /// <summary>
      /// Multiplies a matrix with a vector from the right.
      /// </summary>
      /// <param name="matrix">The matrix.</param>
      /// <param name="vector">The vector.</param>
      /// <returns>The product of the matrix and the vector.</returns>
      public static GeneralVector Multiply(Matrix matrix, Vector vector)
      {
         if (matrix == null)
            ThrowException.ArgumentNull("matrix");
         if (vector == null)
            ThrowException.ArgumentNull("vector");
         if (matrix.columnCount != vector.Length)
         {
            throw new DimensionMismatchException(
               DimensionType.Column, "matrix", DimensionType.Length, "vector");
         }

         GeneralVector result = new GeneralVector(matrix.rowCount);
         // With beta 0, whatever the fresh result vector holds is cleared before the product is
         // added.
         matrix.AddProductToVector(1.0, vector, TransposeOperation.None, 0.0, result);
         return result;
      }

      /// <summary>
      /// Multiplies a matrix with a number.
      /// </summary>
      /// <param name="factor">The number.</param>
      /// <param name="matrix">The matrix.</param>
      /// <returns>The product of the matrix and the number.</returns>
      public static Matrix Multiply(double factor, Matrix matrix)
      {
         if (matrix == null)
            ThrowException.ArgumentNull("matrix");

         // Clones first so the operand is not scaled in place.
         return matrix.Clone().Multiply(factor);
      }

      /// <summary>
      /// Divides a matrix by a number.
      /// </summary>
      /// <param name="matrix">The matrix.</param>
      /// <param name="factor">The number.</param>
      /// <returns>The matrix divided by the number.</returns>
      public static Matrix Divide(Matrix matrix, double factor)
      {
         if (matrix == null)
            ThrowException.ArgumentNull("matrix");

         // Division is multiplication by the reciprocal. A factor of 0 gives infinities or NaN.
         return matrix.Clone().Multiply(1.0 / factor);
      }

      /// <summary>
      /// Multiplies the given vector with the given matrix from the left.
      /// </summary>
      /// <param name="vector">The vector to multiply with.</param>
      /// <param name="matrix">The matrix to multiply with.</param>
      /// <returns>A new vector representing the premultiplication of the vector with the matrix.</returns>
      public static GeneralVector Multiply(Vector vector, Matrix matrix)
      {
         if (matrix == null)
            ThrowException.ArgumentNull("matrix");
         if (vector == null)
            ThrowException.ArgumentNull("vector");
         if (matrix.rowCount != vector.Length)
         {
               throw new DimensionMismatchException(
                  DimensionType.Row, "matrix", DimensionType.Length, "vector");
         }

         GeneralVector result = new GeneralVector(matrix.columnCount);
         // vector*A is computed as A transposed times vector, so the result has columnCount
         // components.
         matrix.AddProductToVector(1.0, vector, TransposeOperation.Transpose, 0.0, result);
         return result;
      }

      /// <summary>
      /// Adds the product of this matrix and the given vector to another vector.
      /// </summary>
      /// <param name="alpha">A factor to scale the product with.</param>
      /// <param name="vector">The vector.</param>
      /// <param name="trans">A value indicating whether to transpose this matrix.</param>
      /// <param name="beta">A scaling factor for the result array.</param>
      /// <param name="resultVector">Where to add the result.</param>
      /// <returns>The result vector.</returns>
      public virtual GeneralVector AddProductToVector(double alpha, Vector vector, TransposeOperation trans,
         double beta, GeneralVector resultVector)
      {
         // Validation comes first so that a mismatched call leaves resultVector untouched.
         this.ValidateAddProductToVector(vector, trans, resultVector);

         if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
         {
            int column = 0;

            // A beta of 0 clears the vector instead of multiplying it, so NaN or infinity already
            // in resultVector cannot survive (0*NaN is NaN). A beta of 1 skips the scaling.
            if (beta == 0.0)
            {
               resultVector.SetToZero();
            }
            else if (beta != 1.0)
            {
               resultVector.Multiply(beta);
            }

            // Computes y = beta*y + alpha*A*x as a sum of columns: column c scaled by x[c] is
            // added in.
            if (alpha == 1.0)
            {
               foreach (Vector matrixColumn in this.Columns)
                  resultVector.Add(vector.GetValue(column++), matrixColumn);
            }
            else
            {
               foreach (Vector matrixColumn in this.Columns)
                  resultVector.Add(alpha * vector.GetValue(column++), matrixColumn);
            }
         }
         else
         {
            int column = 0;

            if (beta == 0.0)
               resultVector.SetToZero();
            else if (beta != 1.0)
               resultVector.Multiply(beta);

            if (alpha == 1.0)
            {
               // For the transposed product, component c is y[c] plus column c dotted with x.
               foreach (Vector matrixColumn in this.Columns) {
                  resultVector.SetValue(resultVector.GetValue(column) + matrixColumn.DotProduct(vector), column);
                  column++;
               }
            }
            else
            {
               foreach (Vector matrixColumn in this.Columns)
               {
                  resultVector.SetValue(resultVector.GetValue(column) +
                     alpha * matrixColumn.DotProduct(vector), column);
                  column++;
               }
            }
         }

         return resultVector;
      }

      /// <summary>
      /// Gets the sum of the components of each row.
      /// </summary>
      /// <returns>A vector whose components are the sums of each row.</returns>
      public virtual GeneralVector GetRowSums()
      {
         GeneralVector rowSums = new GeneralVector(this.rowCount);

         int i = 0;
         foreach (Vector row in this.Rows) {
            // Rows are summed in order and stored at the matching index. An empty matrix gives an
            // empty vector.
            rowSums.SetValue(row.GetSum(), i++);
         }

         return rowSums;
      }

      /// <summary>
      /// Gets the sum of the components of each column.
      /// </summary>
      /// <returns>A vector whose components are the sums of each column.</returns>
      public virtual GeneralVector GetColumnSums()
      {
         GeneralVector columnSums = new GeneralVector(this.columnCount);

         int i = 0;
         foreach (Vector column in this.Columns) {
            columnSums.SetValue(column.GetSum(), i++);
         }

         return columnSums;
      }

      /// <summary>
      /// Applies a function to each column of this matrix in turn and returns
      /// the results as a vector with the same number of elements as columns.
      /// </summary>
      /// <param name="function">The function to apply.</param>
      /// <returns>A vector of size equal to the number of columns in the matrix,
      /// whose components are the results of applying the function to each
      /// column.</returns>
      public GeneralVector ApplyToColumns(MultivariateRealFunction function)
      {
         if (function == null)
            ThrowException.ArgumentNull("function");

         GeneralVector result = new GeneralVector(this.columnCount);

         int i = 0;
         foreach (Vector column in this.Columns) {
            // The function receives a view of each column, so it sees the live data of this
            // matrix.
            result.SetValue(function(column), i++);
         }

         return result;
      }

      /// <summary>
      /// Applies a function to each row of this matrix in turn and returns the
      /// results as a vector with the same number of elements as rows.
      /// </summary>
      /// <param name="function">The function to apply.</param>
      /// <returns>A vector of size equal to the number of rows in the matrix,
      /// whose components are the results of applying the function to each
      /// row.</returns>
      public GeneralVector ApplyToRows(MultivariateRealFunction function)
      {
         if (function == null)
            ThrowException.ArgumentNull("function");

         GeneralVector result = new GeneralVector(this.rowCount);

         int i = 0;
         foreach (Vector row in this.Rows) {
            // The function receives a view of each row, not a copy.
            result.SetValue(function(row), i++);
         }

         return result;
      }

      #endregion

      #region Specialized operations

      /// <summary>
      /// Returns the determinant of the matrix.
      /// </summary>
      /// <returns>A double precision floating point number.</returns>
      [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Spurious warning")]
      public override double GetDeterminant()
      {
         // The determinant is defined only for square matrices. It is taken from an LU
         // decomposition.
         if (this.rowCount != this.columnCount)
         {
            throw NotSquareException();
         }
         LUDecomposition lUFactorization = new LUDecomposition(this);
         return lUFactorization.GetDeterminant();
      }

      /// <summary>
      /// Returns an estimate of the condition number of the matrix.
      /// </summary>
      /// <returns>A double precision floating point number.</returns>
      [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Spurious warning")]
      public override double EstimateConditionNumber()
      {
         // Unlike GetDeterminant, no square check is made here before the decomposition.
         LUDecomposition lUFactorization = new LUDecomposition(this);
         return lUFactorization.EstimateConditionNumber();
      }

      /// <summary>
      /// Returns the 2-norm condition number of a matrix, which is the ratio
      /// of its largest singular value to its smallest.
      /// </summary>
      /// <returns>A double precision floating point number.</returns>
      public virtual double GetConditionNumber()
      {
         SingularValueDecomposition singularValueDecomposition = new SingularValueDecomposition(
            this, SingularValueDecompositionFactors.SingularValues);
         // The condition number comes from the singular values only, so no singular vectors are
         // computed.
         return singularValueDecomposition.EstimateConditionNumber();
      }

      /// <summary>
      /// Returns the singular values of this matrix.
      /// </summary>
      /// <returns>A <see cref="GeneralVector"/> object representing the singular values of
      /// this matrix.</returns>
      public virtual GeneralVector GetSingularValues()
      {
         SingularValueDecomposition singularValueDecomposition = new SingularValueDecomposition(
            this, SingularValueDecompositionFactors.SingularValues);
         return singularValueDecomposition.SingularValues.ToGeneralVector();
      }

      /// <summary>
      /// Returns a value indicating whether this matrix is singular.
      /// </summary>
      /// <returns>A Boolean value indicating whether this matrix is singular.</returns>
      [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Spurious warning")]
      public override bool IsSingular()
      {
         LUDecomposition factorization = new LUDecomposition(this);
         return factorization.IsSingular();
      }

      /// <summary>
      /// Gets a value indicating whether this matrix is unit diagonal, i.e. that all
      /// elements of the leading diagonal are ones.
      /// </summary>
      public virtual bool IsUnitDiagonal
      {
         get
         {
            // Only the leading min(rowCount, columnCount) diagonal cells are tested. An empty
            // matrix counts as unit diagonal.
            for (int i = 0; i < Math.Min(rowCount, columnCount); i++)
            {
               // Exact comparison: 1 plus a rounding error fails the test.
               if (this.GetValue(i, i) != 1.0)
               {
                  return false;
               }
            }
            return true;
         }
      }

      /// <summary>
      /// Gets a value indicating whether this matrix is lower triangular, i.e. all elements
      /// above the leading diagonal are zero.
      /// </summary>
      public virtual bool IsLowerTriangular
      {
         get
         {
            // Tests every cell above the diagonal, column by column, and stops at the first
            // nonzero one. A matrix with one column is always lower triangular.
            for (int j = 1; j < columnCount; j++)
            {
               for (int i = 0; i < j && i < rowCount; i++)
               {
                  if (this.GetValue(i, j) != 0.0)
                  {
                     return false;
                  }
               }
            }
            return true;
         }
      }

      /// <summary>
      /// Gets a value indicating whether this matrix is upper triangular, i.e. all elements
      /// below the leading diagonal are zero.
      /// </summary>
      public virtual bool IsUpperTriangular
      {
         get
         {
            // Tests every cell below the diagonal, row by row. A matrix with one row is always
            // upper triangular.
            for (int i = 1; i < rowCount; i++)
            {
               for (int j = 0; j < i && j < columnCount; j++)
               {
                  if (this.GetValue(i, j) != 0.0)
                  {
                     return false;
                  }
               }
            }
            return true;
         }
      }

      /// <summary>
      /// Gets a value indicating whether this matrix is symmetric.
      /// </summary>
      public virtual bool IsSymmetrical
      {
         get
         {
            if (rowCount != columnCount)
            {
               return false;
            }
            for (int i = 1; i < rowCount; i++)
            {

               for (int j = 0; j < i; j++)
               {
                  // Exact comparison of mirrored cells. Both NaN makes the pair unequal, because
                  // NaN is never equal to itself.
                  if (this.GetValue(i, j) != this.GetValue(j, i))
                  {
                     return false;
                  }
               }
            }
            return true;
         }
      }

      #endregion

      #region Inverse

      /// <summary>
      /// Returns the inverse of this matrix.
      /// </summary>
      /// <returns>The inverse of this matrix.</returns>
      [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Spurious warning")]
      public override Matrix GetInverse()
      {
         if (this.rowCount != this.columnCount)
         {
            throw NotSquareException();
         }
         // The true argument is passed on to the LU decomposition's GetInverse.
         LUDecomposition lUFactorization = new LUDecomposition(this);
         return lUFactorization.GetInverse(true);
      }

      /// <summary>
      /// Returns the pseudo-inverse of a matrix, which is defined for all matrices
      /// including singular and rectangular.
      /// </summary>
      /// <returns>A new <see cref="Matrix"/> object that is the pseudo-inverse of
      /// the given matrix.</returns>
      public virtual Matrix GetPseudoInverse()
      {
         // All factors are requested, because the pseudo-inverse is built from the singular
         // vectors as well as the singular values.
         SingularValueDecomposition singularValueDecomposition = new SingularValueDecomposition(this, SingularValueDecompositionFactors.All);
         return singularValueDecomposition.GetPseudoInverse();
      }

      #endregion

      #region Equation solving

      /// <summary>
      /// Solves a set of linear equations described by this matrix and the given
      /// right-hand-side vector.
      /// </summary>
      /// <param name="rightHandSide">The vector that represents the right-hand-side of
      /// the equation.</param>
      /// <param name="overwrite">A value that indicates whether to overwrite the given
      /// right-hand-side vector with the solution vector.</param>
      /// <returns>The solution to the equation.</returns>
      public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite)
      {
         if (rightHandSide == null)
         {
            ThrowException.ArgumentNull("rightHandSide");
         }
         if (this.rowCount != this.columnCount)
         {
            throw NotSquareException();
         }
         // The right-hand side must have one entry per row.
         if (this.rowCount != rightHandSide.Length)
         {
            throw new DimensionMismatchException(
               DimensionType.Length, "rightHandSide", DimensionType.Row);
         }

         // Solving is done on a GeneralMatrix copy, so this matrix is never changed. The overwrite
         // flag concerns only the right-hand side.
         return ToGeneralMatrix().Solve(rightHandSide, overwrite);
      }

      /// <summary>
      /// Solves a set of linear equations described by this matrix and the given
      /// right-hand-side matrix.
      /// </summary>
      /// <param name="rightHandSide">The vector that represents the right-hand-side of
      /// the equation.</param>
      /// <param name="overwrite">A value that indicates whether to overwrite the given
      /// right-hand-side vector with the solution vector.</param>
      /// <returns>The solution to the equation.</returns>
      public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite)
      {
         if (rightHandSide == null)
         {
            ThrowException.ArgumentNull("rightHandSide");
         }
         if (this.rowCount != this.columnCount)
         {
            throw NotSquareException();
         }
         // Only the row count of the right-hand side is checked. Each of its columns is solved as
         // a separate system.
         if (this.rowCount != rightHandSide.rowCount)
         {
            throw Matrix.RowMismatchException("rightHandSide");
         }

         return ToGeneralMatrix().Solve(rightHandSide, overwrite);
      }

      /// <summary>
      /// Solves the transpose of a set of linear equations described
      /// by this matrix and the given right-hand-side matrix.
      /// </summary>
      /// <param name="rightHandSide">The vector that represents the right-hand-side of
      /// the equation.</param>
      /// <param name="overwrite">A value that indicates whether to overwrite the given
      /// right-hand-side vector with the solution vector.</param>
      /// <returns>The solution to the equation.</returns>
      public override GeneralMatrix SolveTranspose(GeneralMatrix rightHandSide, bool overwrite)
      {
         if (rightHandSide == null)
         {
            ThrowException.ArgumentNull("rightHandSide");
         }
         if (this.rowCount != this.columnCount)
         {
            throw NotSquareException();
         }
         if (this.rowCount != rightHandSide.rowCount)
         {
            throw Matrix.RowMismatchException("rightHandSide");
         }
         // The transposed system is solved on a GeneralMatrix copy of this matrix.
         return ToGeneralMatrix().SolveTranspose(rightHandSide, overwrite);
      }

      /// <summary>
      /// Solves the transpose of a set of linear equations described by this matrix
      /// and the given right-hand-side vector.
      /// </summary>
      /// <param name="rightHandSide">The vector that represents the right-hand-side of
      /// the equation.</param>
      /// <param name="overwrite">A value that indicates whether to overwrite the given
      /// right-hand-side vector with the solution vector.</param>
      /// <returns>The solution to the equation.</returns>
      public override GeneralVector SolveTranspose(GeneralVector rightHandSide, bool overwrite)
      {
         if (rightHandSide == null)
         {
            ThrowException.ArgumentNull("rightHandSide");
         }
         if (this.rowCount != this.columnCount)
         {
            throw NotSquareException();
         }
         if (this.rowCount != rightHandSide.Length)
         {
            throw new DimensionMismatchException(
               DimensionType.Length, "rightHandSide", DimensionType.Row);
         }

         return ToGeneralMatrix().SolveTranspose(rightHandSide, overwrite);
      }

      /// <summary>
      /// Determines the effective rank of the matrix.
      /// </summary>
      /// <param name="tolerance">The tolerance to use when determining the rank.</param>
      /// <returns>The effective rank of the matrix.</returns>
      /// <remarks>The effective rank is the number of singular values above the 
      /// given tolerance.</remarks>
      public override int Rank(double tolerance)
      {
         // The rank counts singular values above the given tolerance.
         return new SingularValueDecomposition(this).Rank(tolerance);
      }

      #endregion

      #endregion

      /// <summary>
      /// Determines whether the specified Object is equal to the current Object.
      /// </summary>
      /// <param name="obj">The Object to compare with the current Object.</param>
      /// <returns>true if the specified Object is equal to the current Object;
      /// otherwise, false.</returns>
      public override bool Equals(object obj)
      {
         // If parameter is null return false.
         if (obj == null)
         {
            return false;
         }

         // If parameter is a reference to the same object.
         if (ReferenceEquals(this, obj))
         {
            return true;
         }

         Matrix cast = obj as Matrix;

         // The comparison is made with null cast to Matrix, so this overloaded operator handles
         // the test.
         if ((Matrix)null == cast)
         {
            return false;
         }

         // Matrices of different shapes are never equal, even if both are empty.
         if (this.rowCount != cast.rowCount || this.columnCount != cast.columnCount)
         {
            return false;
         }

         // Columns are compared in order, advancing the other matrix's enumerator in step with
         // this one.
         MatrixColumnEnumerator enumerator = (MatrixColumnEnumerator)cast.Columns.GetEnumerator();
         foreach (Vector column in this.Columns) {
            enumerator.MoveNext();
            Vector vector = enumerator.Current;

            // Equality of each column is left to Vector.Equals.
            if (!column.Equals(vector)) {
               return false;
            }
         }

         return true;
      }

      /// <summary>
      /// Tests whether two matrices are equal, i.e. each of the
      /// components of the first matrix is equal to the component
      /// at the same location in the second matrix.
      /// </summary>
      /// <param name="matrix1">The first vector to test.</param>
      /// <param name="matrix2">The second vector to test.</param>
      /// <returns>True if the vectors are equal; otherwise false.</returns>
      public static bool operator ==(Matrix matrix1, Matrix matrix2)
      {
         // Casting to object gives reference tests, so this operator does not call itself. Two
         // nulls are equal, and null never equals a matrix.
         if (null == (object)matrix1)
         {
            return null == (object)matrix2;
         }
         return matrix1.Equals(matrix2);
      }

      /// <summary>
      /// Tests whether two matrices are inequal, i.e. at least one of
      /// the components of the first matrix is inequal to the component
      /// at the same location in the second matrix.
      /// </summary>
      /// <param name="matrix1">The first vector to test.</param>
      /// <param name="matrix2">The second vector to test.</param>
      /// <returns>True if the vectors are inequal; otherwise false.</returns>
      public static bool operator !=(Matrix matrix1, Matrix matrix2)
      {
         // Defined as the negation of ==, so the two operators always agree.
         return !(matrix1 == matrix2);
      }

      /// <summary>
      /// Serves as a hash function for a particular type.
      /// </summary>
      /// <returns>A hash code for the current object.</returns>
      public override int GetHashCode()
      {
         // XOR of all element hashes. Equal matrices get equal hashes, but the position of a value
         // is ignored. [[1,2],[3,4]] and [[4,3],[2,1]] hash alike.
         int hash = 0;
         for (int j = 0; j < columnCount; j++)
         {
            for (int i = 0; i < rowCount; i++)
            {
               // Two equal values cancel under XOR, so [[5,5]] hashes to 0, the same as an
               // all-zero matrix.
               hash ^= this.GetValue(i, j).GetHashCode();
            }
         }
         return hash;
      }

      /// <summary>
      /// Multiplies a matrix with a vector from the left.
      /// </summary>
      /// <param name="vector">The vector.</param>
      /// <param name="matrix">The matrix.</param>
      /// <returns>The product of the vector with the matrix.</returns>
      public static Vector operator *(Vector vector, Matrix matrix)
      {
         return Matrix.Multiply(vector, matrix);
      }

      /// <summary>
      /// Multiplies two matrices.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>The product of the two matrices.</returns>
      public static Matrix operator *(Matrix matrix1, Matrix matrix2)
      {
         return Matrix.Multiply(matrix1, matrix2);
      }

      /// <summary>
      /// Multiplies a matrix with a vector from the right.
      /// </summary>
      /// <param name="matrix">The matrix.</param>
      /// <param name="vector">The vector.</param>
      /// <returns>The product of the matrix and the vector.</returns>
      public static Vector operator *(Matrix matrix, Vector vector)
      {
         return Matrix.Multiply(matrix, vector);
      }

      /// <summary>
      /// Multiplies a matrix with a number.
      /// </summary>
      /// <param name="matrix">The matrix.</param>
      /// <param name="factor">The number.</param>
      /// <returns>The product of the matrix and the number.</returns>
      public static Matrix operator *(Matrix matrix, double factor)
      {
         return Matrix.Multiply(factor, matrix);
      }

      /// <summary>
      /// Multiplies a number with a matrix.
      /// </summary>
      /// <param name="factor">The number.</param>
      /// <param name="matrix">The matrix.</param>
      /// <returns>The product of the number and the matrix.</returns>
      public static Matrix operator *(double factor, Matrix matrix)
      {
         return Matrix.Multiply(factor, matrix);
      }

      /// <summary>
      /// Divides a matrix with a number.
      /// </summary>
      /// <param name="matrix">The matrix.</param>
      /// <param name="factor">The number.</param>
      /// <returns>The quotient of the matrix and the number.</returns>
      public static Matrix operator /(Matrix matrix, double factor)
      {
         // Same as Divide: multiplies by the reciprocal, on a clone.
         return Matrix.Multiply(1 / factor, matrix);
      }

      /// <summary>
      /// Returns the string representation of the matrix.
      /// </summary>
      /// <returns></returns>
      public override string ToString()
      {
         // Passing null selects the default element format below.
         return this.ToString(null, NumberFormatInfo.CurrentInfo);
      }

      /// <summary>
      /// Returns the string representation of the matrix.
      /// </summary>
      /// <param name="format">The display format string to use.</param>
      /// <returns></returns>
      public string ToString(string format)
      {
         return this.ToString(format, NumberFormatInfo.CurrentInfo);
      }

      /// <summary>
      /// Returns the string representation of the matrix.
      /// </summary>
      /// <param name="format">The display format string to use.</param>
      /// <param name="formatProvider">The number formatting provider to use.</param>
      /// <returns></returns>
      public string ToString(string format, IFormatProvider formatProvider)
      {
         if (format == null)
         {
            // Fixed-point with 14 decimals when no format is given.
            format = "F14";
         }

         // A null provider falls back to the current culture's number format.
         if (formatProvider == null)
         {
            formatProvider = NumberFormatInfo.CurrentInfo;
         }

         // Capacity guess of 8 characters per element. The builder grows if it needs more.
         StringBuilder sb = new StringBuilder(rowCount * columnCount * 8);
         sb.Append('[');

         // This flag starts false and turns true after the first row. From then on each row begins
         // on a new line, indented one space under the opening bracket.
         bool first = false;
         foreach (Vector row in this.Rows) {
            if (first)
            {
               sb.Append(Environment.NewLine);
               sb.Append(' ');
            }
            else
            {
               first = true;
            }

            // Each row appends its own text straight into the shared builder.
            row.ToStringInternal(sb, format, formatProvider);
         }

         sb.Append(']');

         return sb.ToString();
      }

      #region Serialization

      /// <summary>
      /// Gets object information for serializing the object.
      /// </summary>
      /// <param name="info">The target object.</param>
      /// <param name="context">The destination context.</param>
      /// <exception cref="System.Security.SecurityException">The caller does not have the required permission </exception>
      /// <exception cref="System.ArgumentNullException"><c>String</c> is <c>null</c>.</exception>
      [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
      public override void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         if (info == null)
            ThrowException.ArgumentNull("info");

         // The base data is written first, then the dimensions.
         base.GetObjectData(info, context);
         // The keys "rows" and "columns" must match those read by the serialization constructor.
         info.AddValue("rows", this.rowCount);
         info.AddValue("columns", this.columnCount);
      }

      #endregion
   }
}
