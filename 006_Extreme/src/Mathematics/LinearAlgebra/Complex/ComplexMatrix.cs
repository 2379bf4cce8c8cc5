namespace Extreme.Mathematics.LinearAlgebra.Complex
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Diagnostics.CodeAnalysis;
   using System.Globalization;
   using System.Runtime.Serialization;
   using System.Security.Permissions;
   using System.Text;
   using Extreme.Mathematics;
   using Extreme.Mathematics.Exceptions;
   using Extreme.Mathematics.LinearAlgebra.Complex;

  /// <summary>
  /// Represents a matrix with complex numbers as components.
  /// </summary>
  /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/SpecialCases/*" />
  [Serializable]
  public abstract class ComplexMatrix :
      ComplexLinearTransformation,
      IFormattable
   {
      // number of rows
      internal int rowCount;
      internal int columnCount;

      #region abstract methods

      /// <summary>
      /// Retrieves the value stored at a particular row and column in the matrix.
      /// </summary>
      /// <param name="row">The row of the component to access.</param>
      /// <param name="column">The column of the component to access.</param>
      /// <returns>The component at the specified row and column.</returns>
      public abstract DoubleComplex GetValue(int row, int column);

      /// <summary>
      /// Sets the value stored at a particular row and column in the matrix.
      /// </summary>
      /// <param name="row">The row of the component to set.</param>
      /// <param name="column">The column of the component to set.</param>
      /// <param name="value">The value to be stored.</param>
      public abstract void SetValue(DoubleComplex value, int row, int column);

      #endregion

      /// <summary>
      /// Initializes a new instance from dimensions of the matrix.
      /// </summary>
      /// <param name="rowCount">Number of rows in the matrix.</param>
      /// <param name="columnCount">Number of columns in the matrix.</param>
      protected ComplexMatrix(int rowCount, int columnCount)
      {
         // The dimensions are stored as given and are not checked here.
         this.rowCount = rowCount;
         this.columnCount = columnCount;
      }

      /// <summary>
      /// Initializes a new instance of the ComplexMatrix class from serialized data.
      /// </summary>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/Deserialization/*" />
      protected ComplexMatrix(SerializationInfo info, StreamingContext context)
      {
         if (info == null)
         {
            ThrowException.ArgumentNull("info");
         }

         // read values from the info object
         rowCount = info.GetInt32("rows");
         columnCount = info.GetInt32("columns");
      }

      /// <summary>
      /// Gets the number of rows in the matrix.
      /// </summary>
      public int RowCount
      {
         get { return rowCount; }
      }

      /// <summary>
      /// Gets the number of columns in the matrix.
      /// </summary>
      public int ColumnCount
      {
         get { return columnCount; }
      }

      /// <summary>
      /// Gets the storage order of the matrix elements.
      /// </summary>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/ElementOrder/*" />
      public virtual MatrixElementOrder ElementOrder
      {
         // The base class has no storage layout, so it reports none; derived types with real
         // storage may override this.
         get { return MatrixElementOrder.NotApplicable; }
      }

      /// <summary>
      /// Returns an array of all components in the matrix.
      /// </summary>
      /// <returns>An array of all components in the matrix.</returns>   
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/ComponentOrderNote/*" />
      public DoubleComplex[] GetComponents()
      {
         return GetComponents(MatrixElementOrder.ColumnMajor);
      }

      /// <summary>
      /// Returns an array of all components in the matrix with a given element order.
      /// </summary>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/ElementOrder/*" />      
      public virtual DoubleComplex[] GetComponents(MatrixElementOrder elementOrder)
      {
         // The array holds every component once. A 2 by 3 matrix gives 6 entries.
         DoubleComplex[] result = new DoubleComplex[rowCount * columnCount];

         int index = 0;
         // In column-major order, the row index varies fastest. For a 2 by 3 matrix the order is
         // a00, a10, a01, a11, a02, a12.
         if (elementOrder == MatrixElementOrder.ColumnMajor)
         {
            for (int j = 0; j < columnCount; j++)
            {
               for (int i = 0; i < rowCount; i++)
               {
                  result[index++] = GetValue(i, j);
               }
            }
         }
         else
         {
            for (int i = 0; i < rowCount; i++)
            {
               for (int j = 0; j < columnCount; j++)
               {
                  result[index++] = GetValue(i, j);
               }
            }
         }

         return result;
      }

      /// <summary>
      /// Returns the main diagonal of the matrix.
      /// </summary>
      /// <returns>A vector representation of the main diagonal.</returns>
      public ComplexVector GetDiagonal()
      {
         return GetDiagonal(0);
      }

      /// <summary>
      /// Returns a diagonal of the matrix.
      /// </summary>
      /// <param name="index">The (positive or negative) index of the diagonal to return.
      /// 0 specifies the main diagonal, positive numbers the diagonals above the main diagonal,
      /// and negative numbers the diagonals below the main diagonal.</param>
      /// <returns>A vector representation of the diagonal.</returns>
      public virtual ComplexVector GetDiagonal(int index)
      {
         // The accepted range is -rowCount to columnCount, inclusive at both ends. For a 3 by 4
         // matrix, indices -3 through 4 pass this check.
         if (index > columnCount || index < -rowCount)
         {
            ThrowException.ArgumentOutOfRange("index");
         }

         // The diagonal is a view over this matrix, not a copy.
         return new ComplexDiagonalVector(this, index);
      }

      /// <summary>
      /// Computes the trace of the matrix.
      /// </summary>
      /// <returns>
      /// A <see cref="DoubleComplex"/> containing
      /// the sum of the diagonal elements of the matrix.
      /// </returns>
      public DoubleComplex Trace()
      {
         // The trace is the sum of the main diagonal. An empty diagonal gives zero.
         DoubleComplex sum = DoubleComplex.Zero;

         ComplexVector diagonal = GetDiagonal();

         for (int i = 0; i < diagonal.Length; i++)
         {
            sum += diagonal.GetValue(i);
         }

         return sum;
      }

      /// <summary>
      /// Determines whether the value at a particular row and column of the matrix
      /// can be modified.
      /// </summary>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/MutableComponent/*" />
      public virtual bool IsComponentWritable(int row, int column)
      {
         // This probes writability by writing a component's own value back onto itself. A call
         // therefore does perform a write through SetValue.
         try
         {
            this[row, column] = this[row, column];
         }
         catch (ComponentReadOnlyException)
         {
            return false;
         }
         catch (ArgumentOutOfRangeException)
         {
            throw;
         }

         return true;
      }

      /// <summary>
      /// Gets or sets the component at a particular row and column of the matrix.
      /// </summary>
      /// <param name="row">
      /// A value between 0 and <see cref="RowCount" />-1 indicating the row of the component
      /// to access.
      /// </param>
      /// <param name="column">
      /// A value between 0 and <see cref="ColumnCount"/>-1 indicating the column of the component
      /// to access.
      /// </param>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/MutableComponent/*" />
      /// <exception cref="ComponentReadOnlyException">
      /// You try to set the value of a matrix components that cannot be changed.
      /// </exception>
      public DoubleComplex this[int row, int column]
      {
         get
         {
            if (row < 0 || row >= rowCount)
            {
               ThrowException.ArgumentOutOfRange("row");
            }

            if (column < 0 || column >= columnCount)
            {
               ThrowException.ArgumentOutOfRange("column");
            }

            return GetValue(row, column);
         }

         set
         {
            if (row < 0 || row >= rowCount)
            {
               ThrowException.ArgumentOutOfRange("row");
            }

            if (column < 0 || column >= columnCount)
            {
               ThrowException.ArgumentOutOfRange("column");
            }

            SetValue(value, row, column);
         }
      }

      /// <summary>
      /// Gets or sets a part of a row of the matrix.
      /// </summary>
      /// <param name="row">
      /// A value between 0 and <see cref="RowCount" />-1 indicating the row of the row section.
      /// </param>
      /// <param name="columnRange">Specifies the bounds and behavior of the column section.</param>
      public ComplexVector this[int row, Range columnRange]
      {
         get
         {
            return GetRow(row, columnRange);
         }

         set
         {
            if (value == null)
            {
               ThrowException.ArgumentNull("value");
            }

            // The row section is a view into this matrix, so copying into it writes the new values
            // in place.
            ComplexVector row2 = GetRow(row, columnRange);

            // The new values must fill the section exactly; a shorter or longer vector is
            // rejected.
            if (row2.Length != value.Length)
            {
               ThrowException.LengthMismatch("range");
            }

            value.CopyTo(row2);
         }
      }

      /// <summary>
      /// Gets or sets a submatrix.
      /// </summary>
      /// <param name="rowRange">Specifies the bounds and behavior of the row section.</param>
      /// <param name="columnRange">Specifies the bounds and behavior of the column section.</param>
      public ComplexMatrix this[Range rowRange, Range columnRange]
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

            // This first view is used only to check the dimensions against the value.
            ComplexMatrix submatrix = GetSubmatrix(rowRange, columnRange);

            if (submatrix.rowCount != value.rowCount)
            {
               throw Matrix.RowMismatchException("value", "range");
            }

            if (submatrix.columnCount != value.columnCount)
            {
               throw Matrix.ColumnMismatchException("value", "range");
            }

            // The copy goes into a fresh view over the same ranges.
            value.CopyTo(GetSubmatrix(rowRange, columnRange));
         }
      }

      /// <summary>
      /// Gets or sets a section of a column of the matrix.
      /// </summary>
      /// <param name="rowRange">Specifies the bounds and behavior of the row section.</param>
      /// <param name="column">
      /// The column index of the column section.
      /// </param>
      public ComplexVector this[Range rowRange, int column]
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

            // The column section is a view into this matrix, so copying into it writes the new
            // values in place.
            ComplexVector column2 = GetColumn(column, rowRange);

            if (column2.Length != value.Length)
            {
               ThrowException.LengthMismatch("range");
            }

            value.CopyTo(column2);
         }
      }

      #region cloning and copying

      /// <summary>
      /// Performs a deep copy of any data referenced by non-value type fields in this instance.
      /// </summary>
      /// <remarks>
      /// <para>This method is used by <see cref="Clone"/>.
      /// It is supposed to temporarily set the members of the instance it is called on to
      /// shallow copies of the original data.</para>
      /// <para>Inheriting classes should override this if they reference any objects.</para>
      /// </remarks>
      /// <include file="TypeDocs.xml" path="//Type[@name='ICloneable']/ShallowCopy/*" />
      public virtual void CloneData()
      {
         // The base class holds no data it could deep-copy, so it refuses. Derived types that
         // reference data must override this.
         ThrowException.InvalidOperation();
      }

      /// <summary>
      /// Copies this matrix to another matrix.
      /// </summary>
      /// <param name="matrix">The matrix to copy to.</param>
      public virtual ComplexMatrix CopyTo(ComplexMatrix matrix)
      {
         if (matrix == null)
         {
            ThrowException.ArgumentNull("matrix");
         }

         // check dimensions
         if (rowCount > matrix.rowCount)
         {
            throw new DimensionMismatchException(DimensionType.Row,
                "matrix", Resources.GetString("dimensionMismatchNotEnoughRows"));
         }

         if (columnCount > matrix.columnCount)
         {
            throw new DimensionMismatchException(DimensionType.Column,
                "matrix", Resources.GetString("dimensionMismatchNotEnoughColumns"));
         }

         // copy
         IEnumerator matrixEnumerator = matrix.Columns.GetEnumerator();
         foreach (ComplexVector column in Columns)
         {
            matrixEnumerator.MoveNext();
            ComplexVector matrixColumn = (ComplexVector)matrixEnumerator.Current;
            // Each column is copied into the matching target column view, which writes into the
            // target matrix.
            column.CopyTo(matrixColumn);
         }

         return matrix;
      }

      /// <summary>
      /// Creates a copy of the current matrix.
      /// </summary>
      /// <returns>
      /// A new instance with the same dimensions and components as the original.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/Cloning/*" />
      public ComplexMatrix Clone()
      {
         // A derived type that implements ICloneable decides for itself how to copy.
         ICloneable clonable = this as ICloneable;
         if (clonable != null)
         {
            return (ComplexMatrix)(clonable.Clone());
         }

         // Otherwise a memberwise copy is made first, and then CloneData deep-copies any
         // referenced data. The base CloneData throws, so a derived type that is not ICloneable
         // must override it for Clone to work.
         ComplexMatrix clone = ShallowCopy();
         clone.CloneData();
         return clone;
      }

      /// <summary>
      /// Returns a copy of this matrix with a new type.
      /// </summary>
      /// <returns>
      /// A <see cref="GeneralMatrix" /> with the same dimensions and components
      /// as the original.
      /// </returns>
      public ComplexGeneralMatrix ToGeneralMatrix()
      {
         // The new general matrix has the same shape as this one and is filled column by column.
         ComplexGeneralMatrix result = new ComplexGeneralMatrix(this.rowCount, this.columnCount);

         int j = 0;
         foreach (ComplexVector column in result.Columns)
         {
            // j runs in step with the result's columns, so column j of this matrix lands in column
            // j of the result.
            GetColumn(j++).CopyTo(column);
         }

         return result;
      }

      /// <summary>
      /// Creates a shallow copy of the current matrix.
      /// </summary>
      /// <returns>
      /// A memberwise copy of the current matrix that shares the referenced data.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='ICloneable']/DeepCopy/*" />
      public ComplexMatrix ShallowCopy()
      {
         // The copy shares every referenced object with this matrix, so changes through either
         // instance are visible in both.
         return (ComplexMatrix)MemberwiseClone();
      }

      #endregion

      #region enumerators

      /// <summary>
      /// This enumerates rows as views. The position starts at -1, before the first row.
      /// </summary>
      private struct ComplexMatrixRowEnumerator :
          IEnumerator<ComplexVector>
      {
         private ComplexMatrix matrix;
         private int row;

         /// <summary>
         /// Initializes an instance of this type.
         /// </summary>
         public ComplexMatrixRowEnumerator(ComplexMatrix m)
         {
            matrix = m;
            row = -1;
         }

         /// <summary>
         /// Sets the enumerator to its initial position, which is before the first component in the collection.
         /// </summary>
         public void Reset()
         {
            row = -1;
         }

         /// <summary>
         /// Advances the enumerator to the next element of the collection.
         /// </summary>
         /// <returns>
         /// Returns <c>true</c> if the enumerator was
         /// successfully advanced to the next element; <c>false</c> if the
         /// enumerator has passed the end of the collection.
         /// </returns>
         public bool MoveNext()
         {
            row++;

            // are we still within bounds?
            if (row < matrix.rowCount)
            {
               return true;
            }
            else
            {
               row = matrix.rowCount;
               return false;
            }
         }

         #region IEnumerator Members

         Object IEnumerator.Current
         {
            get
            {
               try
               {
                  // A position outside the rows makes GetRow throw out of range. That exception is
                  // translated below into an enumerator-state error.
                  return matrix.GetRow(row, 0, matrix.columnCount - 1, 1);
               }
               catch (ArgumentOutOfRangeException)
               {
                  // A negative position means MoveNext has not yet been called; any other
                  // out-of-range position means the rows are exhausted.
                  if (row < 0)
                  {
                     throw Messages.EnumNotStartedException();
                  }
                  else
                  {
                     throw Messages.EnumFinishedException();
                  }
               }
            }
         }

         /// <summary>
         /// Gets the current element in the collection.
         /// </summary>
         public ComplexVector Current
         {
            get
            {
               try
               {
                  return matrix.GetRow(row, 0, matrix.columnCount - 1, 1);
               }
               catch (ArgumentOutOfRangeException)
               {
                  if (row < 0)
                  {
                     throw Messages.EnumNotStartedException();
                  }
                  else
                  {
                     throw Messages.EnumFinishedException();
                  }
               }
            }
         }

         public void Dispose()
         {
            // does nothing
         }

         #endregion
      }

      #endregion

      /// <summary>
      /// Returns an enumerator that iterates through the rows.
      /// </summary>
      /// <returns>
      /// An enumerator object for the <see cref="ComplexMatrix"/>.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/RowColumnEnumerator/*" />
      [Obsolete("Use Rows.GetEnumerator() instead.")]
      public virtual IEnumerator<ComplexVector> GetRowEnumerator()
      {
         return new ComplexMatrixRowEnumerator(this);
      }

      /// <summary>
      /// Gets the rows of the matrix as a collection.
      /// </summary>
      public ComplexRowCollection Rows
      {
         get
         {
            return new ComplexRowCollection(this);
         }
      }

      /// <summary>
      /// Gets the columns of the matrix as a collection.
      /// </summary>
      public ComplexColumnCollection Columns
      {
         get
         {
            return new ComplexColumnCollection(this);
         }
      }

      #region helper classes

      /// <summary>
      /// This enumerates columns as views. The position starts at -1, before the first column.
      /// </summary>
      private struct ComplexMatrixColumnEnumerator :
          IEnumerator<ComplexVector>
      {
         private ComplexMatrix matrix;
         private int column;

         /// <summary>
         /// Initializes an instance.
         /// </summary>
         public ComplexMatrixColumnEnumerator(ComplexMatrix m)
         {
            matrix = m;
            column = -1;
         }

         /// <summary>
         /// Sets the enumerator to its initial position, which is before the first element in the collection.
         /// </summary>
         public void Reset()
         {
            column = -1;
         }

         /// <summary>
         /// Advances the enumerator to the next element of the collection.
         /// </summary>
         /// <returns>
         /// Returns <c>true</c> if the enumerator was
         /// successfully advanced to the next element; <c>false</c> if the
         /// enumerator has reached the end of the collection.
         /// </returns>
         public bool MoveNext()
         {
            column++;

            // have we reached the end?
            if (column == matrix.columnCount)
            {
               return false;
            }
            else
            {
               return true;
            }
         }

         #region IEnumerator Members

         Object IEnumerator.Current
         {
            get
            {
               try
               {
                  // A position outside the columns makes GetColumn throw out of range. That
                  // exception is translated below according to the sign of the position.
                  return matrix.GetColumn(column, 0, matrix.rowCount - 1, 1);
               }
               catch (ArgumentOutOfRangeException)
               {
                  if (column < 0)
                  {
                     throw Messages.EnumNotStartedException();
                  }
                  else
                  {
                     throw Messages.EnumFinishedException();
                  }
               }
            }
         }

         /// <summary>
         /// Gets the current element in the collection.
         /// </summary>
         public ComplexVector Current
         {
            get
            {
               try
               {
                  return matrix.GetColumn(column, 0, matrix.rowCount - 1, 1);
               }
               catch (ArgumentOutOfRangeException)
               {
                  if (column < 0)
                  {
                     throw Messages.EnumNotStartedException();
                  }
                  else
                  {
                     throw Messages.EnumFinishedException();
                  }
               }
            }
         }

         public void Dispose()
         {
            // does nothing
         }

         #endregion
      }

      #endregion

      /// <summary>
      /// Returns an enumerator that iterates through the columns.
      /// </summary>
      /// <returns>
      /// An enumerator object for the <see cref="ComplexMatrix"/>.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/RowColumnEnumerator/*" />
      [Obsolete("Use Columns.GetEnumerator() instead.")]
      public virtual IEnumerator<ComplexVector> GetColumnEnumerator()
      {
         return new ComplexMatrixColumnEnumerator(this);
      }

      #region matrix view methods

      /// <summary>
      /// Returns a row of the matrix as a vector.
      /// </summary>
      /// <param name="row">
      /// A value between 0 and <see cref="RowCount" />-1 indicating the row of the section
      /// to return.
      /// </param>
      public ComplexVector GetRow(int row)
      {
         return GetRow(row, 0, columnCount - 1, 1);
      }

      /// <summary>
      /// Returns a row of the matrix as a vector.
      /// </summary>
      /// <param name="row">
      /// A value between 0 and <see cref="RowCount" />-1 indicating the row of the section
      /// to return.
      /// </param>
      /// <param name="startColumn">
      /// A value between 0 and <see cref="ColumnCount" />-1 indicating the starting index
      /// of the column section to return.
      /// </param>
      /// <param name="endColumn">
      /// A value between 0 and <see cref="ColumnCount" />-1 indicating the end index
      /// of the column section to return.
      /// </param>
      public ComplexVector GetRow(int row, int startColumn, int endColumn)
      {
         return GetRow(row, startColumn, endColumn, 1);
      }

      /// <summary>
      /// Returns a row of the matrix as a vector.
      /// </summary>
      /// <param name="row">
      /// A value between 0 and <see cref="RowCount" />-1 indicating the row of the section
      /// to return.
      /// </param>
      /// <param name="columnRange">
      /// Specifies the start, end, and step size of the column range to return.
      /// The indices are object to clipping.
      /// </param>
      public ComplexVector GetRow(int row, Range columnRange)
      {
         // Range.All selects the whole row with stride one, so it skips the index checks.
         if (columnRange == Range.All)
         {
            return GetRow(row, 0, columnCount - 1, 1);
         }
         else
         {
            // Both ends of an explicit range must lie inside the columns. The stride is passed on
            // unchanged.
            if (columnRange.StartIndex < 0 || columnRange.StartIndex >= columnCount)
            {
               ThrowException.ArgumentOutOfRange("columnRange");
            }

            if (columnRange.EndIndex < 0 || columnRange.EndIndex >= columnCount)
            {
               ThrowException.ArgumentOutOfRange("columnRange");
            }

            return GetRow(row, columnRange.StartIndex, columnRange.EndIndex,
                          columnRange.Stride);
         }
      }

      /// <summary>
      /// Returns a row of the matrix as a vector.
      /// </summary>
      /// <param name="row">
      /// A value between 0 and <see cref="RowCount" />-1 indicating the row of the section
      /// to return.
      /// </param>
      /// <param name="startColumn">
      /// A value between 0 and <see cref="ColumnCount" />-1 indicating the starting index
      /// of the column section to return.
      /// </param>
      /// <param name="endColumn">
      /// A value between 0 and <see cref="ColumnCount" />-1 indicating the end index
      /// of the column section to return.
      /// </param>
      /// <param name="columnStride">
      /// The distance between the column indices in the original
      /// matrix that are included in the vector or submatrix to return.
      /// </param>
      public virtual ComplexVector GetRow(int row, int startColumn, int endColumn, int columnStride)
      {
         // Each index is checked before the view is built, so an invalid view is never created.
         if (row < 0 || row >= rowCount)
         {
            ThrowException.ArgumentOutOfRange("row");
         }

         if (startColumn < 0 || startColumn >= columnCount)
         {
            ThrowException.ArgumentOutOfRange("startColumn");
         }

         if (endColumn < 0 || endColumn >= columnCount)
         {
            ThrowException.ArgumentOutOfRange("endColumn");
         }

         // The row vector is a view, so writing to it changes this matrix.
         return new ComplexRowVector(this, row, startColumn, endColumn, columnStride, false);
      }

      /// <summary>
      /// Returns a column of the matrix as a vector.
      /// </summary>
      /// <param name="column">
      /// A value between 0 and <see cref="ColumnCount" />-1 indicating
      /// the column of the section to return.
      /// </param>
      public ComplexVector GetColumn(int column)
      {
         return GetColumn(column, 0, rowCount - 1, 1);
      }

      /// <summary>
      /// Returns a column of the matrix as a vector.
      /// </summary>
      /// <param name="column">
      /// A value between 0 and <see cref="ColumnCount" />-1 indicating
      /// the column of the section to return.
      /// </param>
      /// <param name="startRow">
      /// A value between 0 and <see cref="RowCount" />-1 indicating the starting index
      /// of the row section to return.
      /// </param>
      /// <param name="endRow">
      /// A value between 0 and <see cref="RowCount" />-1 indicating the end index
      /// of the row section to return.
      /// </param>      
      public ComplexVector GetColumn(int column, int startRow, int endRow)
      {
         return GetColumn(column, startRow, endRow, 1);
      }

      /// <summary>
      /// Returns a column of the matrix as a vector.
      /// </summary>
      /// <param name="column">
      /// A value between 0 and <see cref="ColumnCount" />-1 indicating the column of the section
      /// to return.
      /// </param>
      /// <param name="startRow">
      /// A value between 0 and <see cref="RowCount" />-1 indicating the starting index
      /// of the row section to return.
      /// </param>
      /// <param name="endRow">
      /// A value between 0 and <see cref="RowCount" />-1 indicating the end index
      /// of the row section to return.
      /// </param>      
      /// <param name="rowStride">
      /// The distance between the row indices in the original
      /// matrix that are included in the vector or submatrix to return.
      /// </param>
      public virtual ComplexVector GetColumn(int column, int startRow, int endRow, int rowStride)
      {
         if (column < 0 || column >= columnCount)
         {
            ThrowException.ArgumentOutOfRange("column");
         }

         if (startRow < 0 || startRow >= rowCount)
         {
            ThrowException.ArgumentOutOfRange("startRow");
         }

         if (endRow < 0 || endRow >= rowCount)
         {
            ThrowException.ArgumentOutOfRange("endRow");
         }

         // The column vector is a view, so writing to it changes this matrix.
         return new ComplexColumnVector(this, column, startRow, endRow, rowStride, false);
      }

      /// <summary>
      /// Returns a column of the matrix as a vector.
      /// </summary>
      /// <param name="column">
      /// A value between 0 and <see cref="ColumnCount" />-1 indicating
      /// the column of the section to return.
      /// </param>
      /// <param name="rowRange">
      /// Specifies the start, end, and step size of the row range to return.
      /// The indices are object to clipping.
      /// </param>
      public ComplexVector GetColumn(int column, Range rowRange)
      {
         // Range.All selects the whole column with stride one, so it skips the index checks.
         if (rowRange == Range.All)
         {
            return GetColumn(column, 0, rowCount - 1, 1);
         }
         else
         {
            if (rowRange.StartIndex < 0 || rowRange.StartIndex >= rowCount)
            {
               ThrowException.ArgumentOutOfRange("rowRange");
            }

            if (rowRange.EndIndex < 0 || rowRange.EndIndex >= rowCount)
            {
               ThrowException.ArgumentOutOfRange("rowRange");
            }

            return GetColumn(column, rowRange.StartIndex, rowRange.EndIndex,
                             rowRange.Stride);
         }
      }

      /// <summary>
      /// Returns a submatrix.
      /// </summary>
      /// <param name="rowRange">
      /// Specifies the start, end, and step size of the row range to return.
      /// The indices are object to clipping.
      /// </param>      
      /// <param name="columnRange">
      /// Specifies the start, end, and step size of the row range to return.
      /// The indices are object to clipping.
      /// </param>
      public ComplexMatrix GetSubmatrix(Range rowRange, Range columnRange, TransposeOperation transposeOperation)
      {
         // Range.All is replaced by the full row range, so the overload below always receives
         // explicit bounds.
         if (rowRange == Range.All)
         {
            rowRange = new Range(0, rowCount - 1, 1);
         }
         else
         {
            if (rowRange.StartIndex < 0 || rowRange.StartIndex >= rowCount)
            {
               ThrowException.ArgumentOutOfRange("rowRange");
            }

            if (rowRange.EndIndex < 0 || rowRange.EndIndex >= rowCount)
            {
               ThrowException.ArgumentOutOfRange("rowRange");
            }
         }

         // The same applies to columns: Range.All becomes the full column range.
         if (columnRange == Range.All)
         {
            columnRange = new Range(0, columnCount - 1, 1);
         }
         else
         {
            if (columnRange.StartIndex < 0 || columnRange.StartIndex >= columnCount)
            {
               ThrowException.ArgumentOutOfRange("columnRange");
            }

            if (columnRange.EndIndex < 0 || columnRange.EndIndex >= columnCount)
            {
               ThrowException.ArgumentOutOfRange("columnRange");
            }
         }

         return GetSubmatrix(rowRange.StartIndex, rowRange.EndIndex,
             rowRange.Stride, columnRange.StartIndex, columnRange.EndIndex,
             columnRange.Stride, transposeOperation);
      }

      /// <summary>
      /// Returns a submatrix.
      /// </summary>
      /// <param name="rowRange">
      /// Specifies the start, end, and step size of the row range to return.
      /// The indices are object to clipping.
      /// </param>      
      /// <param name="columnRange">
      /// Specifies the start, end, and step size of the row range to return.
      /// The indices are object to clipping.
      /// </param>
      public ComplexMatrix GetSubmatrix(Range rowRange, Range columnRange)
      {
         return GetSubmatrix(rowRange, columnRange, TransposeOperation.None);
      }

      /// <summary>
      /// Returns a submatrix.
      /// </summary>
      public ComplexMatrix GetSubmatrix(int startRow, int endRow, int startColumn, int endColumn)
      {
         return GetSubmatrix(startRow, endRow, 1, startColumn, endColumn, 1, TransposeOperation.None);
      }

      /// <summary>
      /// Returns a submatrix.
      /// </summary>
      /// <param name="startRow">
      /// A value between 0 and <see cref="RowCount" />-1 indicating the starting index
      /// of the row index range to return.
      /// </param>
      /// <param name="endRow">
      /// A value between 0 and <see cref="RowCount" />-1 indicating the end index
      /// of the row index range to return.
      /// </param>      
      /// <param name="rowStride">
      /// The distance between the row indices in the original
      /// matrix that are included in the vector or submatrix to return.
      /// </param>
      /// <param name="startColumn">
      /// A value between 0 and <see cref="ColumnCount" />-1 indicating the starting index
      /// of the column index range to return.
      /// </param>
      /// <param name="endColumn">
      /// A value between 0 and <see cref="ColumnCount" />-1 indicating the end index
      /// of the column index range to return.
      /// </param>      
      /// <param name="columnStride">
      /// The distance between the column indices in the original
      /// matrix that are included in the vector or submatrix to return.
      /// </param>
      /// <param name="transposeOperation">The transpose operation for the submatrix.</param>
      public virtual ComplexMatrix GetSubmatrix(
          int startRow, int endRow, int rowStride,
          int startColumn, int endColumn, int columnStride,
          TransposeOperation transposeOperation)
      {
         if (startRow < 0 || startRow >= rowCount)
         {
            ThrowException.ArgumentOutOfRange("startRow");
         }

         if (endRow < 0 || endRow >= rowCount)
         {
            ThrowException.ArgumentOutOfRange("endRow");
         }

         if (startColumn < 0 || startColumn >= columnCount)
         {
            ThrowException.ArgumentOutOfRange("startColumn");
         }

         if (endColumn < 0 || endColumn >= columnCount)
         {
            ThrowException.ArgumentOutOfRange("endColumn");
         }

         // The submatrix is a view that shares storage with this matrix.
         return new ComplexMatrixView(this, startRow, endRow, rowStride, startColumn, endColumn,
                                      columnStride, transposeOperation);
      }

      /// <summary>
      /// Returns a viewTranspose of this matrix.
      /// </summary>
      /// <returns>A new matrix that has rows where this matrix has columns.</returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/Views/*" />
      public virtual ComplexMatrix Transpose()
      {
         // The transpose is a view, not a copy.
         return new ComplexMatrixView(this, TransposeOperation.Transpose);
      }

      /// <summary>
      /// Performs a complex conjugation on all entries of the matrix.
      /// </summary>
      /// <returns>A new matrix whose components are the conjugates of the components of this matrix.</returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/Views/*" />
      public virtual ComplexMatrix Conjugate()
      {
         // The conjugate is also a view, so it tracks later changes to this matrix.
         return new ComplexMatrixView(this, TransposeOperation.Conjugate);
      }

      /// <summary>
      /// Performs a complex conjugate transpose.
      /// </summary>
      /// <returns>A new matrix whose rows are the adjoints complex conjugates of columns of this matrix.</returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/Views/*" />
      public virtual ComplexMatrix ConjugateTranspose()
      {
         // The conjugate transpose is likewise a view over this matrix.
         return new ComplexMatrixView(this, TransposeOperation.ConjugateTranspose);
      }

      #endregion

      #region miscellaneous algebraic operations

      /// <summary>
      /// Computes the Frobenius norm of the matrix.
      /// </summary>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/FrobeniusNorm/*" />
      public double FrobeniusNorm()
      {
         // The sum of squared norms of the columns equals the sum of squared magnitudes of all
         // components. For a single row [3, 4i], that gives 9 + 16 = 25, and the norm is 5.
         double result = 0.0;

         foreach (ComplexVector column in Columns)
         {
            result += column.NormSquared();
         }

         // An empty matrix gives a norm of 0.
         return Math.Sqrt(result);
      }

      /// <summary>
      /// Computes the one-norm of the matrix.
      /// </summary>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/OneNorm/*" />
      public double OneNorm()
      {
         double result = 0.0;
         double columnSum;

         // The one-norm is the largest column sum of magnitudes. For [[1, 2], [-3, 4i]], the
         // column sums are 4 and 6, so the result is 6.
         foreach (ComplexVector column in Columns)
         {
            columnSum = column.Norm(1.0);

            if (columnSum > result)
            {
               result = columnSum;
            }
         }

         return result;
      }

      /// <summary>
      /// Computes the infinity-norm of the matrix.
      /// </summary>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/InfinityNorm/*" />
      public double InfinityNorm()
      {
         double result = 0.0;
         double rowSum;

         // The infinity-norm is the largest row sum of magnitudes. For the same matrix, the row
         // sums are 3 and 7, so the result is 7.
         foreach (ComplexVector row in Rows)
         {
            rowSum = row.Norm(1.0);

            if (rowSum > result)
            {
               result = rowSum;
            }
         }

         return result;
      }

      #endregion

      #region basic algebraic operations

      /// <summary>
      /// Adds two matrices.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>
      /// A new matrix whose components are the sums of the
      /// components of the two matrices.
      /// </returns>
      public static ComplexMatrix Add(ComplexMatrix matrix1, ComplexMatrix matrix2)
      {
         if (matrix1 == null)
         {
            ThrowException.ArgumentNull("matrix1");
         }

         if (matrix2 == null)
         {
            ThrowException.ArgumentNull("matrix2");
         }

         return matrix1.Add(TransposeOperation.None, TransposeOperation.None,
                            DoubleComplex.One, matrix2);
      }

      /// <summary>
      /// Subtracts one matrix from another.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>
      /// A new matrix whose components are the differences of the
      /// components of the two matrices.
      /// </returns>
      public static ComplexMatrix Subtract(ComplexMatrix matrix1, ComplexMatrix matrix2)
      {
         if (matrix1 == null)
         {
            ThrowException.ArgumentNull("matrix1");
         }

         if (matrix2 == null)
         {
            ThrowException.ArgumentNull("matrix2");
         }

         // Subtraction is addition with a factor of -1 applied to the second matrix.
         return matrix1.Add(TransposeOperation.None, TransposeOperation.None,
                            -DoubleComplex.One, matrix2);
      }

      /// <summary>
      /// Adds two matrices.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>
      /// A new matrix whose components are the sums of the
      /// components of the two matrices.
      /// </returns>
      public static ComplexMatrix operator +(ComplexMatrix matrix1, ComplexMatrix matrix2)
      {
         if (matrix1 == null)
         {
            ThrowException.ArgumentNull("matrix1");
         }

         if (matrix2 == null)
         {
            ThrowException.ArgumentNull("matrix2");
         }

         return matrix1.Add(TransposeOperation.None, TransposeOperation.None,
                            DoubleComplex.One, matrix2);
      }

      /// <summary>
      /// Subtracts one matrix from another.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>
      /// A new matrix whose components are the differences of the
      /// components of the two matrices.
      /// </returns>
      public static ComplexMatrix operator -(ComplexMatrix matrix1, ComplexMatrix matrix2)
      {
         if (matrix1 == null)
         {
            ThrowException.ArgumentNull("matrix1");
         }

         if (matrix2 == null)
         {
            ThrowException.ArgumentNull("matrix2");
         }

         return matrix1.Add(TransposeOperation.None, TransposeOperation.None,
                            -DoubleComplex.One, matrix2);
      }

      /// <summary>
      /// Adds a multiple of a matrix to this matrix.
      /// </summary>
      /// <param name="transposeA">Indicates whether to use the transpose of the original matrix.</param>
      /// <param name="transposeB">Indicates whether to use the transpose of the matrix to add.</param>
      /// <param name="factor">The factor by which to multiply the matrix, i.e.,
      /// the matrix that is added on the left.</param>
      /// <param name="matrix">The matrix to multiply by the given factor and add to this matrix.</param>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/InPlace/*" />
      public virtual ComplexMatrix Add(TransposeOperation transposeA, TransposeOperation transposeB,
          DoubleComplex factor, ComplexMatrix matrix)
      {
         if (matrix == null)
         {
            ThrowException.ArgumentNull("matrix");
         }

         // A conjugated operand is read through its conjugate view, so the cases below are left
         // with plain and transposed operands only.
         if (transposeB == TransposeOperation.Conjugate || transposeB == TransposeOperation.ConjugateTranspose)
         {
            matrix = matrix.Conjugate();
            transposeB = (transposeB == TransposeOperation.Conjugate) ? TransposeOperation.None : TransposeOperation.Transpose;
         }
         if (transposeA == TransposeOperation.Conjugate || transposeA == TransposeOperation.ConjugateTranspose)
         {
            return Conjugate().Add((transposeA == TransposeOperation.Conjugate) ? TransposeOperation.None : TransposeOperation.Transpose, transposeB, factor, matrix);
         }

         ComplexGeneralMatrix result;
         int j;

         if (transposeA == TransposeOperation.None)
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

               // The result is a new general matrix, so neither operand is changed.
               result = new ComplexGeneralMatrix(this.rowCount, this.columnCount);
               for (j = 0; j < this.columnCount; j++)
               {
                  ComplexVector column = result.GetColumn(j);
                  GetColumn(j).CopyTo(column);
                  // Each result column starts as this matrix's column and then gains factor times
                  // the other matrix's column.
                  column.Add(factor, matrix.GetColumn(j));
               }
            }
            else
            {
               if (this.columnCount != matrix.rowCount)
               {
                  throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
               }
               if (this.rowCount != matrix.columnCount)
               {
                  throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
               }

               result = new ComplexGeneralMatrix(this.rowCount, this.columnCount);
               for (j = 0; j < this.columnCount; j++)
               {
                  ComplexVector column = result.GetColumn(j);
                  GetColumn(j).CopyTo(column);
                  column.Add(factor, matrix.GetRow(j));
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

               result = new ComplexGeneralMatrix(this.columnCount, this.rowCount);
               for (j = 0; j < this.rowCount; j++)
               {
                  ComplexVector column = result.GetColumn(j);
                  GetRow(j).CopyTo(column);
                  column.Add(factor, matrix.GetColumn(j));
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

               result = new ComplexGeneralMatrix(this.columnCount, this.rowCount);
               for (j = 0; j < this.columnCount; j++)
               {
                  ComplexVector column = result.GetRow(j);
                  GetColumn(j).CopyTo(column);
                  column.Add(factor, matrix.GetColumn(j));
               }
            }
         }

         return result;
      }

      /// <summary>
      /// Multiplies two matrices component by component.
      /// </summary>
      /// <param name="matrix1">The first matrix.</param>
      /// <param name="matrix2">The second matrix.</param>
      /// <returns>A new matrix that contains the components of the first matrix
      /// multiplied by the corresponding components of the second matrix.</returns>
      public static ComplexMatrix ComponentwiseMultiply(ComplexMatrix matrix1, ComplexMatrix matrix2)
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

         // The first operand is cloned, so the static form leaves both inputs unchanged; the
         // in-place overload then works on the clone.
         ComplexMatrix result = matrix1.Clone();
         return result.ComponentwiseMultiply(matrix2);
      }

      /// <summary>
      /// Divides one matrix by another component by component.
      /// </summary>
      /// <param name="matrix1">The numerator matrix.</param>
      /// <param name="matrix2">The denominator matrix.</param>
      /// <returns>
      /// A new matrix whose components are the results after dividing every component of the
      /// first matrix by the corresponding component of the second matrix.
      /// </returns>
      public static ComplexMatrix ComponentwiseDivide(ComplexMatrix matrix1, ComplexMatrix matrix2)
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

         // The first operand is cloned so the inputs stay unchanged. A zero denominator gives
         // whatever DoubleComplex division yields, and no exception is raised here.
         ComplexMatrix result = matrix1.Clone();
         return result.ComponentwiseDivide(matrix2);
      }

      /// <summary>
      /// Multiplies this matrix with another matrix component by component.
      /// </summary>
      /// <param name="matrix">The matrix with which to multiply (component by component).</param>
      /// <returns>
      /// A reference to the current instance containing the result of the multiplication.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/InPlace/*" />
      public virtual ComplexMatrix ComponentwiseMultiply(ComplexMatrix matrix)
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

         // This works in place: the components of this matrix are overwritten one by one.
         for (int i = 0; i < rowCount; i++)
         {
            for (int j = 0; j < columnCount; j++)
            {
               SetValue(GetValue(i, j) * matrix.GetValue(i, j), i, j);
            }
         }
         return this;
      }

      /// <summary>
      /// Divides this matrix by another matrix comoponent by component.
      /// </summary>
      /// <param name="matrix">The matrix to use as the denominator (component by component).</param>
      /// <returns>
      /// A reference to the current instance containing the result of the division.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/InPlace/*" />
      public virtual ComplexMatrix ComponentwiseDivide(ComplexMatrix matrix)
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

         for (int i = 0; i < rowCount; i++)
         {
            for (int j = 0; j < columnCount; j++)
            {
               SetValue(GetValue(i, j) / matrix.GetValue(i, j), i, j);
            }
         }
         return this;
      }

      /// <summary>
      /// Multiplies this matrix by a number in place.
      /// </summary>
      /// <param name="factor">The number to multiply by.</param>
      /// <returns>
      /// A reference to the current instance containing the result of the multiplication.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/InPlace/*" />
      public virtual ComplexMatrix Multiply(DoubleComplex factor)
      {
         // Each column view is scaled in place, which changes this matrix directly.
         foreach (ComplexVector column in Columns)
         {
            column.Multiply(factor);
         }

         return this;
      }

      /// <summary>
      /// Multiplies this matrix by another matrix.
      /// </summary>
      /// <param name="side">Indicates on which side of this matrix to multiply.</param>
      /// <param name="transposeA">Indicates whether to use the transpose instead of this matrix.</param>
      /// <param name="transposeB">Indicates whether to use the transpose of the specified matrix.</param>
      /// <param name="matrix">The matrix with which to multiply this matrix.</param>
      /// <returns>
      /// A reference to the current instance containing the result of the multiplication.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/Inplace/*" />
      public virtual ComplexMatrix Multiply(MatrixOperationSide side,
                                            TransposeOperation transposeA, TransposeOperation transposeB,
                                            ComplexMatrix matrix)
      {
         if (matrix == null)
         {
            ThrowException.ArgumentNull("matrix");
         }

         // specialized version if the specified matrix is a general matrix
         if (matrix is ComplexGeneralMatrix)
         {
            // A general matrix has its own product routine, so the work is handed to it. The roles
            // are swapped: the side is flipped and the two transpose operations trade places, with
            // this matrix as the other factor. The product stays the same, but it is computed by
            // the general matrix's implementation.
            return matrix.Multiply(side == MatrixOperationSide.Right ? MatrixOperationSide.Left
                       : MatrixOperationSide.Right, transposeB, transposeA, this);
         }

         // A conjugated operand is read through its conjugate view, so the cases below are left
         // with plain and transposed operands only.
         if (transposeB == TransposeOperation.Conjugate || transposeB == TransposeOperation.ConjugateTranspose)
         {
            matrix = matrix.Conjugate();
            transposeB = (transposeB == TransposeOperation.Conjugate) ? TransposeOperation.None : TransposeOperation.Transpose;
         }
         if (transposeA == TransposeOperation.Conjugate || transposeA == TransposeOperation.ConjugateTranspose)
         {
            return Conjugate().Multiply(side, (transposeA == TransposeOperation.Conjugate) ? TransposeOperation.None : TransposeOperation.Transpose, transposeB, matrix);
         }

         // general version (computes a slow product that does not use BLAS operations)
         ComplexGeneralMatrix result;
         int j;
         if (transposeA == TransposeOperation.None)
         {
            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
            {
               if (this.columnCount != matrix.rowCount)
               {
                  throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
               }

               // The result has this matrix's row count and the other matrix's column count.
               result = new ComplexGeneralMatrix(this.rowCount, matrix.columnCount);
                j = 0;
                foreach (ComplexGeneralVector column in result.Columns)
                {
                    ComplexVector vector = matrix.GetColumn(j++);
                    // With beta set to zero, each fresh result column is overwritten by this
                    // matrix times the matching column of the other matrix.
                    AddProductToVector(1.0, vector, TransposeOperation.None, 0.0, column);
                }
            }
            else
            {
               if (this.columnCount != matrix.columnCount)
               {
                  throw Matrix.ColumnMismatchException("matrix");
               }

               result = new ComplexGeneralMatrix(this.rowCount, matrix.rowCount);
               // The other matrix's rows are walked in step with the result's columns.
               ComplexVectorCollectionPair pair = new ComplexVectorCollectionPair(matrix.Rows, result.Columns);
               foreach (ComplexVectorPair pair2 in pair)
               {
                  AddProductToVector(1.0, pair2.Vector1, TransposeOperation.None, 0.0, (ComplexGeneralVector)pair2.Vector2);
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

               result = new ComplexGeneralMatrix(this.columnCount, matrix.columnCount);
               // The other matrix's columns are paired with the result's columns, and each product
               // uses the transpose of this matrix.
               ComplexVectorCollectionPair pair = new ComplexVectorCollectionPair(matrix.Columns, result.Columns);
               foreach (ComplexVectorPair pair2 in pair)
               {
                   AddProductToVector(1.0, pair2.Vector1, TransposeOperation.Transpose, 0.0,
                       (ComplexGeneralVector)pair2.Vector2);
               }
            }
            else
            {
               if (this.rowCount != matrix.columnCount)
               {
                  throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
               }

               result = new ComplexGeneralMatrix(this.columnCount, matrix.rowCount);
               ComplexVectorCollectionPair pair = new ComplexVectorCollectionPair(matrix.Rows, result.Columns);
               foreach (ComplexVectorPair pair2 in pair)
               {
                   AddProductToVector(1.0, pair2.Vector1, TransposeOperation.Transpose, 0.0,
                       (ComplexGeneralVector)pair2.Vector2);
               }
            }
         }

         return result;
      }

      /// <summary>
      /// Multiplies one matrix with another.
      /// </summary>
      /// <param name="matrix1">Left factor.</param>
      /// <param name="matrix2">Right factor.</param>
      /// <returns>
      /// A new matrix that is the product of the two matrices.
      /// </returns>
      public static ComplexMatrix Multiply(ComplexMatrix matrix1, ComplexMatrix matrix2)
      {
         if (matrix1 == null)
         {
            ThrowException.ArgumentNull("matrix1");
         }

         if (matrix2 == null)
         {
            ThrowException.ArgumentNull("matrix2");
         }

         // The static product places the second matrix to the right of the first.
         return matrix1.Multiply(MatrixOperationSide.Right, TransposeOperation.None,
                                 TransposeOperation.None, matrix2);
      }

      /// <summary>
      /// Multiplies a matrix from the left by a vector.
      /// </summary>
      /// <param name="matrix">The matrix factor.</param>
      /// <param name="vector">The vector factor.</param>
      /// <returns>
      /// A new vector that is the product of the multiplication.
      /// </returns>
      public static ComplexGeneralVector Multiply(ComplexMatrix matrix, ComplexVector vector)
      {
         if (matrix == null)
         {
            ThrowException.ArgumentNull("matrix");
         }

         if (vector == null)
         {
            ThrowException.ArgumentNull("vector");
         }

         if (matrix.columnCount != vector.Length)
         {
            throw new DimensionMismatchException(
                DimensionType.Column, "matrix", DimensionType.Length, "vector");
         }

         // The result length is the matrix's row count, and beta zero means its initial contents
         // do not matter.
         ComplexGeneralVector result = new ComplexGeneralVector(matrix.rowCount);

         matrix.AddProductToVector(1.0, vector, TransposeOperation.None, 0.0, result);

         return result;
      }

      /// <summary>
      /// Multiplies a vector from the left by a matrix.
      /// </summary>
      /// <param name="vector">The vector factor.</param>
      /// <param name="matrix">The matrix factor.</param>
      /// <returns>
      /// A new vector that is the product of the multiplication.
      /// </returns>
      public static ComplexGeneralVector Multiply(ComplexVector vector, ComplexMatrix matrix)
      {
         if (matrix == null)
         {
            ThrowException.ArgumentNull("matrix");
         }

         if (vector == null)
         {
            ThrowException.ArgumentNull("vector");
         }

         if (matrix.rowCount != vector.Length)
         {
            throw new DimensionMismatchException(
                DimensionType.Row, "matrix", DimensionType.Length, "vector");
         }

         // For the vector on the left, the product is taken with the transposed matrix, so the
         // result length is the column count.
         ComplexGeneralVector result = new ComplexGeneralVector(matrix.columnCount);
         matrix.AddProductToVector(1.0, vector, TransposeOperation.Transpose, 0.0, result);

         return result;
      }

      /// <summary>
      /// Computes alpha (this*vector) + beta*resultVector
      /// and stores the result in the result vector.
      /// </summary>
      /// <param name="alpha">The factor to use with the product of this matrix and the vector.</param>
      /// <param name="vector">The vector to multiply by.</param>
      /// <param name="trans">A value indicating whether to take the transpose of the matrix.</param>
      /// <param name="beta">The factor by which the result vector is multiplied before the
      /// result of the matrix-vector product is added.</param>
      /// <param name="resultVector">The vector in which to store the result of the multiplication.</param>
      /// <returns>A reference to the result vector.</returns>
      public virtual ComplexGeneralVector AddProductToVector(
          DoubleComplex alpha,
          ComplexVector vector,
          TransposeOperation trans,
          DoubleComplex beta,
          ComplexGeneralVector resultVector)
      {
         if (resultVector == null)
         {
            ThrowException.ArgumentNull("resultVector");
         }

         if (vector == null)
         {
            ThrowException.ArgumentNull("vector");
         }

         if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
         {
            if (vector.length != columnCount)
            {
               throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);
            }

            if (resultVector.length != rowCount)
            {
               throw new DimensionMismatchException(DimensionType.Length, "resultVector", DimensionType.Row);
            }

            int j = 0;

            // if beta is 0, overwrite
            if (beta == 0.0)
            {
               // After clearing, the loop below adds only the matrix-vector terms, so the result
               // holds exactly alpha times the product.
               resultVector.Zero();
            }
            else if (beta != 1)
            {
               // otherwise scale existing contents first
               resultVector.Multiply(beta);
            }

            // The Conjugate mode conjugates the whole result at the end, so the beta-scaled part
            // is conjugated here first to come out unchanged.
            if (trans == TransposeOperation.Conjugate)
            {
               resultVector.ToConjugate();
            }

            // if alpha is 1, multiply without it
            if (alpha == 1)
            {
               // The product is built column by column: the result gains each column scaled by the
               // matching vector component, with j indexing the vector.
               foreach (ComplexVector column in Columns)
               {
                  if (trans == TransposeOperation.None)
                  {
                     resultVector.Add(vector.GetValue(j++), column);
                  }
                  else
                  {
                     resultVector.Add(vector.GetValue(j++).Conjugate(), column);
                  }
               }
            }
            else
            {
               foreach (ComplexVector column in Columns)
               {
                  if (trans == TransposeOperation.None)
                  {
                     resultVector.Add(alpha*vector.GetValue(j++), column);
                  }
                  else
                  {
                     resultVector.Add((alpha * vector.GetValue(j++)).Conjugate(), column);
                  }
               }
            }

            // The whole result vector is conjugated here, which turns the conjugated terms above
            // into alpha·conj(A)·x and gives back the beta-scaled contents.
            if (trans == TransposeOperation.Conjugate)
            {
               resultVector.ToConjugate();
            }
         }
         else
         {
            if (vector.length != rowCount)
            {
               throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Row);
            }
            if (resultVector.length != columnCount)
            {
               throw new DimensionMismatchException(DimensionType.Length, "resultVector", DimensionType.Column);
            }

            // In the transposed case, each result entry comes from one column of this matrix
            // paired with the vector. The counter walks the result vector in step with the
            // columns.
            int dot = 0;

            // if beta is 0, overwrite
            if (beta == 0.0)
            {
               resultVector.Zero();
            }
            else if (beta != 1)
            {
               // otherwise scale existing contents first
               resultVector.Multiply(beta);
            }

            // if alpha is 1, multiply without it
            if (alpha == 1)
            {
               foreach (ComplexVector column in Columns)
               {
                  // The dot product is added to the entry as it stands, so contents left after the
                  // beta step are kept.
                  resultVector.SetValue(
                      resultVector.GetValue(dot) + (trans == TransposeOperation.Transpose ? column.Conjugate() : column).DotProduct(vector),
                      dot);
                  dot++;
               }
            }
            else
            {
               foreach (ComplexVector column in Columns)
               {
                  resultVector.SetValue(
                      resultVector.GetValue(dot) + alpha*(trans == TransposeOperation.Transpose ? column.Conjugate() : column).DotProduct(vector),
                      dot);
                  dot++;
               }
            }
         }
         return resultVector;
      }

      #endregion

      #region linear algebra operations

      /// <summary>
      /// Only square matrices have a determinant, so the shape is checked before the LU
      /// decomposition is built. The determinant then comes from that factorization.
      /// </summary>
      public override DoubleComplex GetDeterminant()
      {
         if (rowCount != columnCount)
         {
            throw Matrix.NotSquareException();
         }

         // compute LU decomposition

         ComplexLUDecomposition decomposition = new ComplexLUDecomposition(this);

         return decomposition.GetDeterminant();
      }

      /// <summary>
      /// Returns an estimate of the reciprocal of the condition number of the matrix.
      /// </summary>
      /// <returns>
      /// The reciprocal of the condition number should always be between 0 and 1.
      /// If it is 0, the matrix is singular. A matrix with a reciprocal of the
      /// condition number of below machine epsilon can already be regarded as effectively singular.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='ILinearTransformation']/ReciprocalConditionNumber/*" />
      public override double EstimateConditionNumber()
      {
         // The estimate comes from the LU decomposition of this matrix.
         ComplexLUDecomposition decomposition = new ComplexLUDecomposition(this);

         return decomposition.EstimateConditionNumber();
      }

      /// <summary>
      /// Determines whether a matrix is (effectively) singular.
      /// </summary>
      /// <returns>True if the matrix is (effectively) singular; otherwise, false.</returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='ILinearTransformation']/IsSingular/*" />
      public override bool IsSingular()
      {
         // compute LU decomposition
         ComplexLUDecomposition decomposition = new ComplexLUDecomposition(this);

         return decomposition.IsSingular();
      }

      public override ComplexMatrix GetInverse()
      {
         if (rowCount != columnCount)
         {
            throw Matrix.NotSquareException();
         }

         // compute LU decomposition

         ComplexLUDecomposition decomposition = new ComplexLUDecomposition(this);

         // The inverse is taken from the LU decomposition after the square check.
         return decomposition.GetInverse(true);
      }

      /// <summary>
      /// Solves a multiple right-hand side linear equation involving a system matrix.
      /// </summary>
      /// <param name="rightHandSide">The right-hand sides of the linear equation system.</param>
      /// <param name="overwrite">If true, ignores the input of the right-hand side and uses its
      /// storage space to store the result.</param>
      /// <returns>The solution vector x to the linear equation Ax = b, where A is the
      /// system matrix and b is the right-hand side.</returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='ILinearTransformation']/Solve/*" />
      public override ComplexGeneralVector Solve(ComplexGeneralVector rightHandSide, bool overwrite)
      {
         if (rightHandSide == null)
         {
            ThrowException.ArgumentNull("rightHandSide");
         }

         if (rowCount != columnCount)
         {
            throw Matrix.NotSquareException();
         }
         if (rowCount != rightHandSide.Length)
         {
            throw new DimensionMismatchException(
                DimensionType.Length, "rightHandSide", DimensionType.Row);
         }

         // The system is solved on a general-matrix copy, so this matrix is never changed by the
         // solve.
         return ToGeneralMatrix().Solve(rightHandSide, overwrite);
      }

     /// <summary>
     /// Solves a multiple right-hand side linear equation involving a system matrix.
     /// </summary>
     /// <param name="rightHandSide">The matrix whose columns represent right-hand sides of the linear equation system.</param>
     /// <param name="overwrite">If true, ignores the input of the right-hand sides and uses their
     /// storage space to store the result.</param>
     /// <returns>The solution matrix X to the matrix equation AX = B, where A is the
     /// system matrix and B is the matrix of right-hand sides.</returns>
     /// <include file="TypeDocs.xml" path="//Type[@name='ILinearTransformation']/Solve/*" />
      public override ComplexGeneralMatrix Solve(ComplexGeneralMatrix rightHandSide, bool overwrite)
      {
         if (rightHandSide == null)
         {
            ThrowException.ArgumentNull("rightHandSide");
         }

         if (rowCount != columnCount)
         {
            throw Matrix.NotSquareException();
         }
         if (rowCount != rightHandSide.rowCount)
         {
            throw Matrix.RowMismatchException("rightHandSide");
         }

         // Only the row count of the right-hand sides must match; any number of columns is
         // allowed.
         return ToGeneralMatrix().Solve(rightHandSide, overwrite);
      }

      #endregion

      /// <summary>
      /// Returns the rank of the matrix.
      /// </summary>
      public override int Rank(double tolerance)
      {
         // The rank is decided by a QR decomposition together with the given tolerance.
         ComplexQRDecomposition qr = new ComplexQRDecomposition(this);

         return qr.Rank(tolerance);
      }

      /// <summary>
      /// Gets a real matrix whose components are the real parts of the complex components of the matrix.
      /// </summary>
      /// <returns>
      /// A <see cref="Matrix"/> whose dimensions correspond to this matrix and
      /// whose components are the real parts of the components of this matrix.
      /// </returns>
      public virtual Matrix GetRealPart()
      {
         // The result is a new real matrix, so later changes to this matrix are not reflected in
         // it.
         GeneralMatrix result = new GeneralMatrix(this.rowCount, this.columnCount);

         for (int i = 0; i < this.rowCount; i++)
         {
            for (int j = 0; j < this.columnCount; j++)
            {
               result.SetValue(GetValue(i, j).Re, i, j);
            }
         }

         return result;
      }

      /// <summary>
      /// Gets a real matrix whose components are the imaginary parts of the complex components of the matrix.
      /// </summary>
      /// <returns>
      /// A <see cref="Matrix"/> whose dimensions correspond to this matrix and
      /// whose components are the imaginary parts of the components of this matrix.
      /// </returns>
      public virtual Matrix GetImaginaryPart()
      {
         GeneralMatrix result = new GeneralMatrix(this.rowCount, this.columnCount);

         for (int i = 0; i < this.rowCount; i++)
         {
            for (int j = 0; j < this.columnCount; j++)
            {
               result.SetValue(GetValue(i, j).Im, i, j);
            }
         }

         return result;
      }

      #region Object Members

      /// <summary>
      /// Returns a value indicating whether the specified <see cref="Object"/> instance is a <see cref="ComplexMatrix"/> whose components are all identical to those of this matrix.
      /// </summary>
      /// <param name="obj">The <see cref="Object" /> instance to compare.</param>
      /// <returns>
      /// True if <c>obj</c> is a <see cref="ComplexMatrix"/> and all its components
      /// are identical in value and order to those of this matrix; otherwise, false.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='MutableNumericMatrix']/ObjectComparison/*" />
      public override bool Equals(Object obj)
      {
         // check for reference or null
         if (obj == null) { return false; }

         // are they referencing the same object?
         if (Object.ReferenceEquals(this, obj)) { return true; }

         // is it another matrix?
         ComplexMatrix otherMatrix = obj as ComplexMatrix;

         // Only other ComplexMatrix instances can be equal; any other type returns false.
         if (null == otherMatrix) { return false; }

         // dimensions must match
         if (this.rowCount != otherMatrix.rowCount || this.columnCount != otherMatrix.columnCount) { return false; }

         // check all the components
         ComplexMatrixColumnEnumerator otherEnumerator
             = (ComplexMatrixColumnEnumerator)(object)(otherMatrix.Columns.GetEnumerator());
         // The columns are compared pairwise, and the first mismatch ends the comparison.
         foreach (ComplexVector column in Columns)
         {
            otherEnumerator.MoveNext();
            ComplexVector otherColumn = otherEnumerator.Current;

            if (!(column.Equals(otherColumn)))
            {
               return false;
            }
         }

         // all components match, return true
         return true;
      }

      /// <summary>
      /// Returns a value indicating whether the two <see cref="ComplexMatrix"/>
      /// instances have the same dimensions and all components are identical.
      /// </summary>
      /// <param name="matrix1">First matrix to compare.</param>
      /// <param name="matrix2">Second matrix to compare.</param>
      /// <returns>True if the matrices are identical; otherwise, false.</returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='MutableNumericMatrix']/ObjectComparison/*" />
      public static bool operator ==(ComplexMatrix matrix1, ComplexMatrix matrix2)
      {
         // The casts to object prevent this operator from calling itself. Two nulls compare equal;
         // null and a matrix do not.
         if ((object)matrix1 == null)
         {
            return (null == (object)matrix2);
         }
         return matrix1.Equals(matrix2);
      }

      /// <summary>
      /// Returns a value indicating whether the two <see cref="ComplexMatrix"/>
      /// instances do not have the same dimensions or not all components are identical.
      /// </summary>
      /// <param name="matrix1">First matrix to compare.</param>
      /// <param name="matrix2">Second matrix to compare.</param>
      /// <returns>True if the matrices are not identical; otherwise, false.</returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='MutableNumericMatrix']/ObjectComparison/*" />
      public static bool operator !=(ComplexMatrix matrix1, ComplexMatrix matrix2)
      {
         return !(matrix1 == matrix2);
      }

      /// <summary>
      /// Returns the hash code for this instance.
      /// </summary>
      /// <returns>
      /// A 32-bit signed integer hash code.
      /// </returns>
      public override int GetHashCode()
      {
         int res = 0;

         // XOR ignores position, so equal matrices always share a hash, and an empty matrix hashes
         // to 0.
         for (int j = 0; j < columnCount; j++)
         {
            for (int i = 0; i < rowCount; i++)
            {
               DoubleComplex entry = GetValue(i, j);
               res ^= entry.GetHashCode();
            }
         }

         return res;
      }

      #endregion

      #region operations

      /// <summary>
      /// Multiplies a vector from the left side by a matrix.
      /// </summary>
      /// <param name="vector">A vector.</param>
      /// <param name="matrix">A matrix.</param>
      /// <returns>
      /// The result of the multiplication <paramref name="vector"/> * <paramref name="matrix" />.
      /// </returns>
      /// <seealso cref="Multiply(ComplexVector, ComplexMatrix)"/>
      public static ComplexVector operator *(ComplexVector vector, ComplexMatrix matrix)
      {
         return Multiply(vector, matrix);
      }

      /// <summary>
      /// Multiplies a matrix from the right side by another matrix.
      /// </summary>
      /// <param name="matrix1">A matrix.</param>
      /// <param name="matrix2">Another matrix.</param>
      /// <returns>
      /// The result of the multiplication <paramref name="matrix1"/> * <paramref name="matrix2" />.
      /// </returns>
      public static ComplexMatrix operator *(ComplexMatrix matrix1, ComplexMatrix matrix2)
      {
         return Multiply(matrix1, matrix2);
      }

      /// <summary>
      /// Multiplies a matrix from the left side by a vector.
      /// </summary>
      /// <param name="matrix">A matrix.</param>
      /// <param name="vector">A vector.</param>
      /// <returns>
      /// The result of the multiplication <paramref name="matrix"/> * <paramref name="vector" />.
      /// </returns>
      /// <seealso cref="Multiply(ComplexMatrix, ComplexVector)" />
      public static ComplexVector operator *(ComplexMatrix matrix, ComplexVector vector)
      {
         return Multiply(matrix, vector);
      }

      #endregion

      #region text and formatting

      /// <summary>
      /// Returns a string consisting of all components in the matrix in the current culture's
      /// number formatting.
      /// </summary>
      /// <returns>
      /// A string consisting of all components in the matrix in the current culture's
      /// number formatting.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='NumericArray']/ToString/*" />
      public override String ToString()
      {
         return ToString(null, NumberFormatInfo.CurrentInfo);
      }

      /// <overloads>
      /// Returns a string consisting of all components in the matrix in the current culture's
      /// number formatting or an IFormatProvider-specified one.
      /// </overloads>
      /// <summary>
      /// Returns a string consisting of all components in the matrix in the current culture's
      /// number formatting using a specified format for components.
      /// </summary>
      /// <param name="format">The format to use for components, e.g. "P5" for percentages.</param>
      /// <returns>
      /// A string consisting of all components in the matrix in the current culture's
      /// number formatting using a specified format for components.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='NumericArray']/ToString/*" />
      public String ToString(String format)
      {
         return ToString(format, NumberFormatInfo.CurrentInfo);
      }

      /// <summary>
      /// Returns a string consisting of all components in the matrix in the current culture's
      /// number formatting using a specified format for components.
      /// </summary>
      /// <param name="format">The format to use for components, e.g. "P5" for percentages.</param>
      /// <param name="formatProvider">Format information provided by an <see cref="IFormatProvider" />,
      /// e.g. a <see cref="NumberFormatInfo" /> or a <see cref="DateTimeFormatInfo" />.</param>
      /// <returns>
      /// A string consisting of all components in the matrix in the current culture's
      /// number formatting or an IFormatProvider-specified one.
      /// </returns>
      /// <include file="TypeDocs.xml" path="//Type[@name='NumericArray']/ToString/*" />
      public String ToString(String format, IFormatProvider formatProvider)
      {
         if (format == null)
         {
            // With no format given, components are written with 14 fixed decimals.
            format = "F14";
         }

         if (formatProvider == null)
         {
            formatProvider = NumberFormatInfo.CurrentInfo;
         }

         // The capacity estimate allows about 8 characters per component. A 2 by 3 matrix starts
         // with 48.
         StringBuilder buffer = new StringBuilder(rowCount*columnCount*8);
         buffer.Append('[');

         // Despite its name, this flag is true once a row has been written. It places the
         // separator before every row except the first.
         bool first = false;

         foreach (ComplexVector row in Rows)
         {
            if (first)
            {
               buffer.Append(System.Environment.NewLine);
               // The space lines later rows up under the first row, past the opening bracket.
               buffer.Append(' ');
            }
            else
            {
               first = true;
            }

            row.ToStringInternal(buffer, format, formatProvider);
         }

         buffer.Append(']');

         return buffer.ToString();
      }

      #endregion

      #region serialization

      /// <summary>
      /// Stores the object's state into a <see cref="SerializationInfo"/> object.
      /// </summary>
      /// <param name="info">The serialization info store for the object's state</param>
      /// <param name="context">The streaming context for the serialization.</param>
      /// <include file="TypeDocs.xml" path="//Type[@name='Matrix']/Serialization/*" />
      [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
      public override void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         if (info == null)
         {
            ThrowException.ArgumentNull("info");
         }

         // The base state is stored first, and then the dimensions are added.
         base.GetObjectData(info, context);

         // store data
         info.AddValue("rows", rowCount);
         info.AddValue("columns", columnCount);
      }
      #endregion
   }
}
