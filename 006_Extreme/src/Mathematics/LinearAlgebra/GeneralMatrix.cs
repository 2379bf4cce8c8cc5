#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

#endregion

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a <see cref="Matrix"/> that can have any values on the rows or columns.
    /// </summary>
    /// <remarks><para>
    /// The general matrix may have any dimensions.
    /// </para>
    /// </remarks>
    [Serializable]
    public class GeneralMatrix : Matrix,
        ISerializable, IDoubleStorage, ICloneable, IResizableMatrix
    {
        /// <summary>
        /// Flat storage shared with every row, column, diagonal, submatrix and transpose view taken
        /// from this matrix. A write through any view changes this matrix, and a write here shows
        /// in every view.
        /// </summary>
        internal double[] data;

        /// <summary>
        /// Selects the addressing rule. In column-major order element (i, j) is at offset + i + j *
        /// stride. In row-major order it is at offset + i * stride + j.
        /// </summary>
        internal MatrixElementOrder elementOrder;

        /// <summary>
        /// Distance in the array between the starts of consecutive columns (column-major) or rows
        /// (row-major). It is at least the length of one column or row. It can be larger in views
        /// and after appending, which leaves unused slots between lines.
        /// </summary>
        internal int stride;

        /// <summary>
        /// Index of element (0, 0) in the array. It is nonzero only for views. The resizing methods
        /// clear it with CloneData first.
        /// </summary>
        internal int offset;

        /// <summary>
        /// Gets the identity matrix of the given dimension.
        /// </summary>
        /// <param name="dimension">The dimension of the identity matrix.</param>
        /// <returns>The identity matrix of the requested dimension.</returns>
        public static GeneralMatrix GetIdentity(int dimension)
        {
            // Column-major storage with stride equal to the row count, so element (i, i) is at
            // offset + i * (1 + stride).
            GeneralMatrix result =
                new GeneralMatrix(dimension, dimension, MatrixElementOrder.ColumnMajor);
            int offset = result.offset;
            for (int i = 0; i < dimension; i++)
            {
                result.data[offset] = 1.0;
                // Step along the main diagonal. For a 3 x 3 matrix the ones go to indices 0, 4 and
                // 8.
                offset += 1 + result.stride;
            }
            return result;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GeneralMatrix"/> with 
        /// the specified dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <remarks><para>
        /// The matrix is initialized with all components set to zero.
        /// </para>
        /// </remarks>
        public GeneralMatrix(int rowCount, int columnCount)
            : this(rowCount, columnCount, MatrixElementOrder.ColumnMajor)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GeneralMatrix"/> with 
        /// the specified dimensions and the specified matrix element order.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="elementOrder">The value that specifies the matrix
        /// memory layout.</param>
        /// <remarks>
        /// <para>
        /// The <see cref="MatrixElementOrder"/> parameter allows the user to specify whether the
        /// matrix should use row-major or column-major order.
        /// When using <see cref="MatrixElementOrder.ColumnMajor"/>,
        /// element (0, 0) is the first element in the internal array, (1, 0) will be the
        /// second element, (2, 0) the third etc.
        /// </para>
        /// <para>
        /// This information may be useful if you are passing the internal component
        /// array to legacy or third-party software libraries.
        /// </para>
        /// <para>
        /// The matrix is initialized with all components set to zero.</para>
        /// </remarks>
        /// <seealso cref="Matrix.ElementOrder"/>
        public GeneralMatrix(int rowCount, int columnCount, MatrixElementOrder elementOrder)
            : base(rowCount, columnCount)
        {
            if (rowCount < 0)
            {
                ThrowException.ArgumentOutOfRange("rowCount");
            }
            if (columnCount < 0)
            {
                ThrowException.ArgumentOutOfRange("columnCount");
            }

            this.elementOrder = elementOrder;
            // A zero row or column count gives an empty array. The checks above stop a negative
            // count from reaching the array size.
            data = new double[rowCount * columnCount];

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                this.elementOrder = MatrixElementOrder.ColumnMajor;
                // The base constructor has already stored the counts, so the stride is taken from
                // the fields.
                stride = this.rowCount;
            }
            else
            {
                this.elementOrder = MatrixElementOrder.RowMajor;
                stride = this.columnCount;
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GeneralMatrix"/> from a
        /// two-dimensional array.
        /// </summary>
        /// <param name="components">The array whose elements are copied to the matrix.</param>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="components"/> is <b>null</b>.
        /// </para>
        /// </exception>
        public GeneralMatrix(double[,] components)
            : base(0, 0)
        {
            if (components == null)
            {
                ThrowException.ArgumentNull("components");
            }

            // The elements are copied row by row. That makes the storage row-major with no gaps
            // and a stride equal to the column count. For a 2 x 3 array, element [1, 2] lands at
            // index 1 * 3 + 2 = 5.
            data = new double[components.Length];
            int idata = 0;
            // GetUpperBound(...) + 1 gives the length of a zero-based dimension.
            rowCount = components.GetUpperBound(0) + 1;
            columnCount = components.GetUpperBound(1) + 1;
            stride = columnCount;
            elementOrder = MatrixElementOrder.RowMajor;

            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    data[idata++] = components[i, j];
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GeneralMatrix"/> from serialized data.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object that contains
        /// the serialized object data.</param>
        /// <param name="context">A <see cref="StreamingContext"/> that contains the
        /// source of the serialized stream associated with the object.</param>
        protected GeneralMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
            {
                ThrowException.ArgumentNull("info");
            }
            // The restored array is read as packed column-major with no offset. The counts come
            // from the base constructor.
            data = (double[])info.GetValue("data", typeof(double[]));
            elementOrder = MatrixElementOrder.ColumnMajor;
            stride = rowCount;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GeneralMatrix"/> with the
        /// specified components and dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="components">an array whose values are copied into a new matrix.</param>
        public GeneralMatrix(int rowCount, int columnCount, double[] components)
            : this(rowCount, columnCount, components, MatrixElementOrder.ColumnMajor)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GeneralMatrix"/> with the
        /// specified components and dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="components">an array whose values are stored in the newly created vector,
        /// optionally copying.</param>
        /// <param name="reuseComponentArray">
        /// if <b>true</b>, the <paramref name="components"/> array is used directly by the matrix.</param>
        /// <remarks>
        /// <para>
        /// When  <paramref name="reuseComponentArray"/> is true, the resulting matrix
        /// will use the <paramref name="components"/> array directly as the data buffer.
        /// When set to <b>false</b>, the contents of the array will be copied into a
        /// new matrix. 
        /// </para>
        /// <para>
        /// Direct access to the component array may be used for optimizing certain
        /// operations, but you must be completely sure that you know what you are
        /// doing before you use it, because you can easily get unexpected results.
        /// </para>
        /// </remarks>
        public GeneralMatrix(int rowCount, int columnCount, double[] components,
            bool reuseComponentArray)
            : this(rowCount, columnCount, components, MatrixElementOrder.ColumnMajor, reuseComponentArray)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GeneralMatrix"/> with the
        /// specified components, dimensions and matrix element order.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="components">An array whose values are copied into a new matrix.</param>
        /// <param name="elementOrder">The value that specifies the matrix
        /// memory layout.</param>
        /// <remarks>
        /// <para>
        /// The <see cref="MatrixElementOrder"/> parameter allows the user to specify whether the
        /// matrix should use row-major or column-major order internally.
        /// When using <see cref="MatrixElementOrder.ColumnMajor"/>,
        /// element (0, 0) is the first element in the internal array, (1, 0) will be the
        /// second element, (2, 0) the third etc. When using
        /// <see cref="MatrixElementOrder.RowMajor"/> on the other hand, (0, 1) is the
        /// second element etc.
        /// </para>
        /// <para>
        /// This information may be useful if you are passing the internal component
        /// array to legacy or third-party software libraries.
        /// </para>
        /// <para>
        /// The matrix is initialized with all components set to zero.
        /// </para>
        /// </remarks>
        /// <seealso cref="Matrix.ElementOrder"/>
        public GeneralMatrix(int rowCount, int columnCount, double[] components,
            MatrixElementOrder elementOrder)
            : this(rowCount, columnCount, components,
            elementOrder, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GeneralMatrix"/> with the
        /// specified components, dimensions and matrix element order.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="components">An array whose values are copied into a new matrix.</param>
        /// <param name="elementOrder">The value that specifies the matrix
        /// memory layout.</param>
        /// <param name="reuseComponentArray">
        /// if <b>true</b>, the <paramref name="components"/> array is used directly by the matrix.</param>
        /// <remarks>
        /// <para>
        /// When using <see cref="MatrixElementOrder.ColumnMajor"/>,
        /// element (0, 0) is the first element in the internal array, (1, 0) will be the
        /// second element, (2, 0) the third etc. When using
        /// <see cref="MatrixElementOrder.RowMajor"/> on the other hand, (0, 1) is the
        /// second element etc.
        /// </para>
        /// <para>
        /// When  <paramref name="reuseComponentArray"/> is true, the resulting matrix
        /// will use the <paramref name="components"/> array directly as the data buffer.
        /// When set to <b>false</b>, the contents of the array will be copied into a
        /// new matrix. 
        /// </para>
        /// <para>
        /// Direct access to the component array may be used for optimizing certain
        /// operations, but you must be completely sure that you know what you are
        /// doing before you use it, because you can easily get unexpected results.
        /// </para>
        /// <para>
        /// This information on <see cref="MatrixElementOrder"/> may be useful if you are passing the
        /// internal component array to legacy or third-party software libraries.
        /// </para>
        /// </remarks>
        /// <seealso cref="Matrix.ElementOrder"/>
        public GeneralMatrix(int rowCount, int columnCount, double[] components,
            MatrixElementOrder elementOrder, bool reuseComponentArray)
            : base(rowCount, columnCount)
        {
            if (components == null)
            {
                ThrowException.ArgumentNull("components");
            }
            if (rowCount < 0)
            {
                ThrowException.ArgumentOutOfRange("rowCount");
            }
            if (columnCount < 0)
            {
                ThrowException.ArgumentOutOfRange("columnCount");
            }

            // When the array is reused, the caller keeps a live reference, and later writes
            // through either side are shared. The array is expected to hold at least rowCount *
            // columnCount values in the chosen order.
            if (reuseComponentArray)
            {
                data = components;
            }
            else
            {
                // A shallow array clone is enough here, since the elements are doubles.
                data = (double[])components.Clone();
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                this.elementOrder = MatrixElementOrder.ColumnMajor;
                stride = this.rowCount;
            }
            else
            {
                this.elementOrder = MatrixElementOrder.RowMajor;
                stride = this.columnCount;
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GeneralMatrix"/> with
        /// the specified number of rows and columns. Sets all components
        /// to the specified value.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="value">The value that should be assigned to all components
        /// of the matrix.</param>
        public GeneralMatrix(int rowCount, int columnCount, double value)
            : this(rowCount, columnCount, MatrixElementOrder.ColumnMajor)
        {
            // Each column is filled through a view over this matrix's storage, so the values land
            // in this instance.
            foreach (GeneralVector vector in Columns)
            {
                vector.SetValue(value);
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GeneralMatrix"/> with the
        /// specified number of rows and columns. Initializes all components
        /// according to the specified <see cref="MatrixFiller"/> delegate.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="filler">A <see cref="MatrixFiller"/> delegate used to initialize
        /// the matrix components.</param>
        public GeneralMatrix(int rowCount, int columnCount, MatrixFiller filler)
            : this(rowCount, columnCount, MatrixElementOrder.ColumnMajor)
        {
            if (filler == null)
            {
                ThrowException.ArgumentNull("filler");
            }

            // The filler is called once per element, rows in the outer loop. It receives the
            // zero-based row and column.
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    SetValue(filler(i, j), i, j);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GeneralMatrix"/> that uses the
        /// specified array as its storage, with the given offset, stride and element order.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="components">The array used directly as the data buffer.</param>
        /// <param name="offset">The index of the first component in the array.</param>
        /// <param name="stride">The distance in the array between consecutive columns
        /// or rows.</param>
        /// <param name="elementOrder">The value that specifies the matrix
        /// memory layout.</param>
        public GeneralMatrix(int rowCount, int columnCount, double[] components,
            int offset, int stride, MatrixElementOrder elementOrder)
            : base(rowCount, columnCount)
        {
            // The array is adopted as it is, with no validation of counts, offset or stride
            // against its length. Indexing errors surface later, when elements are read or
            // written.
            data = components;
            this.offset = offset;
            this.stride = stride;
            this.elementOrder = elementOrder;
        }

        /// <summary>
        /// Gets a value that indicates the memory layout of the matrix.
        /// </summary>
        public override MatrixElementOrder ElementOrder
        {
            get
            {
                return elementOrder;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the matrix is sparse.
        /// </summary>
        /// <value>
        /// This property is <b>true</b> if the matrix is a sparse matrix. A sparse matrix may
        /// store its components in a space-saving manner.
        /// </value>
        /// <remarks>
        /// <para>GeneralMatrix is not a sparse matrix format, so the property always returns
        /// <b>false</b>.
        /// </para>
        /// </remarks>
        public override bool IsSparse
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether a specified matrix component is writable.
        /// </summary>
        /// <param name="row">The zero-based row index of the component.</param>
        /// <param name="column">The zero-based column index of the component.</param>
        /// <returns><b>true</b> if the specified matrix component can be written with the
        /// <see cref="SetValue"/> method;
        /// otherwise, <b>false</b>.</returns>
        public override bool IsComponentWritable(int row, int column)
        {
            if (row < 0 || row >= rowCount)
            {
                ThrowException.ArgumentOutOfRange("row");
            }
            if (column < 0 || column >= columnCount)
            {
                ThrowException.ArgumentOutOfRange("column");
            }

            return true;
        }

        /// <summary>
        /// Gets the value at the specified row and column in the matrix.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns>The value at the specified row and column.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="row"/> is negative or greater than or equal to
        /// <see cref="Matrix.RowCount">RowCount</see>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="column"/> is negative or greater than or equal to
        /// <see cref="Matrix.ColumnCount">ColumnCount</see>.</para>
        /// </exception>
        public override double GetValue(int row, int column)
        {
            // No bounds check is made here. An out-of-range row or column can still land inside
            // the array and address another element or unused slack.
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                return data[offset + row + column * stride];
            }
            else
            {
                return data[offset + row * stride + column];
            }
        }

        /// <summary>
        /// Sets the specified value at the specified row and column in the matrix.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="row"/> is negative or greater than or equal to
        /// <see cref="Matrix.RowCount">RowCount</see>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="column"/> is negative or greater than or equal to
        /// <see cref="Matrix.ColumnCount">ColumnCount</see>.</para>
        /// </exception>
        public override void SetValue(double value, int row, int column)
        {
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                data[offset + row + column * stride] = value;
            }
            else
            {
                data[offset + row * stride + column] = value;
            }
        }

        /// <summary>
        /// Gets the diagonal of the matrix ?k.
        /// </summary>
        /// <param name="index">The diagonal index.</param>
        /// <returns>A <see cref="Vector"/> instance referring to the specified diagonal.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="index"/> is less than or equal to 
        /// -<see cref="Matrix.RowCount">RowCount</see>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="index"/> is greater than or equal to
        /// <see cref="Matrix.ColumnCount">ColumnCount</see>.</para>
        /// </exception>
        /// <remarks>
        /// <para>
        /// The <paramref name="index"/> parameter can be any value from
        /// -<see cref="Matrix.RowCount">RowCount</see> + 1 to <see cref="Matrix.ColumnCount">ColumnCount</see> - 1.
        /// </para>
        /// <para>Use negative indices to refer to a sub-diagonal, i.e. a diagonal
        /// below the diagonal with index 0.</para>
        /// </remarks>
        public override Vector GetDiagonal(int index)
        {
            // Valid indices run from -(rowCount - 1) to columnCount - 1. Positive indices are
            // superdiagonals and negative ones are subdiagonals.
            if (index <= -rowCount)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            if (index >= columnCount)
            {
                ThrowException.ArgumentOutOfRange("index");
            }

            // Row-major storage is the column-major storage of the transpose, whose superdiagonals
            // are this matrix's subdiagonals. Negating the index lets the column-major formulas
            // below serve both orders.
            int diagRows = rowCount;
            int diagColumns = columnCount;
            if (elementOrder == MatrixElementOrder.RowMajor)
            {
                index = -index;
                diagRows = columnCount;
                diagColumns = rowCount;
            }

            // Superdiagonal k starts at element (0, k), k columns in. Its length is bounded by
            // both the rows and the columns left. For a column-major 3 x 4 matrix with k = 1, it
            // starts at offset + stride and has length min(3, 3) = 3.
            if (index > 0)
            {
                // Each step along a diagonal moves one line forward and one element along it,
                // which is 1 + stride in the array.
                return new GeneralVector(Math.Min(diagRows, diagColumns - index),
                    data, offset + index * stride, 1 + stride);
            }
            else
            {
                // Subdiagonal -k starts at element (k, 0), k places into the first column. For a 4
                // x 3 matrix with k = -1, the length is min(4 - 1, 3) = 3.
                return new GeneralVector(Math.Min(diagRows + index, diagColumns),
                    data, offset - index, 1 + stride);
            }
        }

        /// <summary>
        /// Clones the contents of the data storage array, so that no other matrix refers
        /// to the same data buffer.
        /// </summary>
        public override void CloneData()
        {
            // Defaults to column-major, so a row-major matrix changes its element order on this
            // call.
            CloneData(MatrixElementOrder.ColumnMajor);
        }

        /// <summary>
        /// Clones the contents of the data storage array, so that no other matrix refers
        /// to the same data buffer, using the specified <see cref="MatrixElementOrder"/>
        /// for the cloned data array.
        /// </summary>
        /// <param name="elementOrder">A <see cref="MatrixElementOrder"/> value that
        /// specifies the matrix element order of the cloned data array.</param>
        public void CloneData(MatrixElementOrder elementOrder)
        {
            // The copy is packed with no slack and no offset, so the stride becomes the exact line
            // length. Any view taken earlier keeps the old array and no longer follows this
            // matrix.
            double[] newData = new double[rowCount * columnCount];
            int index;

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                index = 0;
                // The elements are read through column views before the fields are changed. The
                // order, stride and offset must only be updated after the loop, since the views
                // depend on them.
                foreach (GeneralVector vector in Columns)
                {
                    for (int i = 0; i < rowCount; i++)
                    {
                        newData[index++] = vector[i];
                    }
                }
                this.elementOrder = MatrixElementOrder.ColumnMajor;
                stride = rowCount;
            }
            else
            {
                index = 0;
                foreach (GeneralVector vector in Rows)
                {
                    for (int i = 0; i < columnCount; i++)
                    {
                        newData[index++] = vector[i];
                    }
                }
                this.elementOrder = MatrixElementOrder.RowMajor;
                stride = columnCount;
            }
            // The offset is reset together with the array swap. The new array always starts at
            // element (0, 0).
            offset = 0;
            data = newData;
        }

        /// <summary>
        /// Gets an enumerator over the rows of the matrix.
        /// </summary>
        /// <returns>An enumerator over the rows of the matrix.</returns>
        [Obsolete("Use Rows.GetEnumerator() instead.")]
        public override IEnumerator<Vector> GetRowEnumerator()
        {
            return new GeneralMatrixRowEnumerator(this);
        }

        /// <summary>
        /// Gets an enumerator over the columns of the matrix.
        /// </summary>
        /// <returns>An enumerator over the columns of the matrix.</returns>
        [Obsolete("Use Columns.GetEnumerator() instead.")]
        public override IEnumerator<Vector> GetColumnEnumerator()
        {
            return new GeneralMatrixColumnEnumerator(this);
        }

        /// <summary>
        /// Gets a reference to a range of entries in a row.
        /// </summary>
        /// <param name="row">The zero-based row index.</param>
        /// <param name="startColumn">The zero-based index of the first column.</param>
        /// <param name="endColumn">The zero-based index of the last column.</param>
        /// <param name="columnStride">The relative index stride between consecutive vector
        /// components.</param>
        /// <returns>A <see cref="Vector"/> instance that contains references to the selected
        /// row entries.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="row"/> is less than 0 or greater than the number of rows.</para>
        /// <para>-or-</para>
        /// <para><paramref name="startColumn"/> is less than 0 or greater than the number of
        /// columns.</para>
        /// <para>-or-</para>
        /// <para><paramref name="endColumn"/> is less than 0 or greater than the number of
        /// columns.</para>
        /// </exception>
        /// <remarks>
        /// <para>
        /// Any changes to the components of the resulting vector will directly change the
        /// components of the original matrix.
        /// </para>
        /// <para>The result is a <see cref="GeneralVector"/> instance with a length of
        /// (endColumn - startColumn) / columnStride + 1. For instance, if endColumn == 8,
        /// startColumn == 0 and columnStride == 2, the result will be a vector of
        /// length 5, namely the entries at columns 0, 2, 4, 6 and 8 of the
        /// specified <paramref name="row"/>.</para>
        /// </remarks>
        public override Vector GetRow(int row, int startColumn, int endColumn,
            int columnStride)
        {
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

            int newLength;
            // A unit stride gets the plain inclusive count. With other strides, integer division
            // drops a trailing partial step. For example, columns 0 to 7 with stride 3 give 7 / 3
            // + 1 = 3 entries: 0, 3 and 6.
            if (columnStride == 1)
            {
                newLength = 1 + endColumn - startColumn;
            }
            else
            {
                newLength = (endColumn - startColumn) / columnStride + 1;
            }
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {

                // In column-major order consecutive columns are stride apart, so the vector's
                // increment is stride times the column step.
                return new GeneralVector(newLength, data, offset + row + stride * startColumn,
                    stride * columnStride);
            }
            else
            {
                // In row-major order the row is contiguous, so the increment is just the column
                // step.
                return new GeneralVector(newLength, data, offset + stride * row + startColumn,
                    columnStride);
            }
        }

        /// <summary>
        /// Gets a reference to a range of entries in a column.
        /// </summary>
        /// <param name="column">The zero-based column index.</param>
        /// <param name="startRow">The zero-based index of the first row.</param>
        /// <param name="endRow">The zero-based index of the last row.</param>
        /// <param name="rowStride">The row index stride between consecutive vector
        /// components.</param>
        /// <returns>
        /// A <see cref="Vector"/> instance that contains references to the selected
        /// column entries.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="column"/> is less than 0 or greater than the number of columns.</para>
        /// <para>-or-</para>
        /// <para><paramref name="startRow"/> is less than 0 or greater than the number of rows.</para>
        /// <para>-or-</para>
        /// <para><paramref name="endRow"/> is less than 0 or greater than the number of rows.</para>
        /// </exception>
        /// <remarks>
        /// <para>
        /// Any changes to the components of the resulting vector will directly change the
        /// components of the original matrix.
        /// </para>
        /// <para>
        /// The result is a <see cref="GeneralVector"/> instance with a length of
        /// (endRow - startRow) / rowStride + 1. For instance, if endRow == 8,
        /// startRow == 0 and rowStride == 2, the result will be a vector of
        /// length 5, namely the entries at rows 0, 2, 4, 6 and 8 of the
        /// specified <paramref name="column"/>. 
        /// </para>
        /// </remarks>
        public override Vector GetColumn(int column, int startRow, int endRow, int rowStride)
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

            int newLength;
            if (rowStride == 1)
            {
                newLength = 1 + endRow - startRow;
            }
            else
            {
                newLength = (endRow - startRow) / rowStride + 1;
            }
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {

                // In column-major order the column is contiguous, so the increment is just the row
                // step.
                return new GeneralVector(newLength, data, offset + startRow + stride * column,
                    rowStride);
            }
            else
            {
                // In row-major order consecutive rows are stride apart, so the increment is stride
                // times the row step.
                return new GeneralVector(newLength, data, offset + stride * startRow + column,
                    stride * rowStride);
            }
        }

        /// <summary>
        /// Returns a reference to a range of components in the matrix.
        /// </summary>
        /// <param name="startRow">The zero-based index of the first row.</param>
        /// <param name="endRow">The zero-based index of the last row.</param>
        /// <param name="rowStride">The relative index stride of selected rows.</param>
        /// <param name="startColumn">The zero-based index of the first column.</param>
        /// <param name="endColumn">The zero-based index of the last column.</param>
        /// <param name="columnStride">The relative index stride of selected columns.</param>
        /// <param name="transposeOperation">
        /// A <see cref="TransposeOperation"/> value that specifies whether the matrix
        /// should be transposed.
        /// </param>
        /// <returns>A <see cref="Matrix"/> that references the specified matrix range.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="startRow"/> is less than 0 or greater than the number of rows.</para>
        /// <para>-or-</para>
        /// <para><paramref name="endRow"/> is less than 0 or greater than the number of rows.</para>
        /// <para>-or-</para>
        /// <para><paramref name="startColumn"/> is less than 0 or greater than the number of columns.</para>
        /// <para>-or-</para>
        /// <para><paramref name="endColumn"/> is less than 0 or greater than the number of columns.</para>
        /// </exception>
        /// <remarks>
        /// <para>
        /// Any changes to the components of the returned matrix will directly
        /// change the components of the original matrix.
        /// </para>
        /// <para>
        /// The method returns a <see cref="Matrix"/> instance that refers to the
        /// the original matrix. It does not copy any data. This is very efficient
        ///implementation a sub-matrix version of the BLAS matrix-vector and matrix-matrix
        /// multiplication routines GEMV and GEMM respectively, since they allow specifying
        /// leading-dimensions for the components.
        /// </para>
        /// </remarks>
        public override Matrix GetSubmatrix(int startRow, int endRow, int rowStride,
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

            // A view needs unit spacing along each stored line, because it has only one stride.
            // Column-major storage with skipped rows, or row-major storage with skipped columns,
            // cannot be described that way, so those cases go to the base implementation.
            if ((elementOrder == MatrixElementOrder.ColumnMajor && rowStride != 1)
                || (elementOrder == MatrixElementOrder.RowMajor && columnStride != 1))
            {
                return base.GetSubmatrix(startRow, endRow, rowStride, startColumn, endColumn,
                    columnStride, transposeOperation);
            }
            else
            {
                GeneralMatrix view;
                if (elementOrder == MatrixElementOrder.ColumnMajor)
                {
                    // The view's stride is the parent stride times the column step. A step of 2 in
                    // a matrix with stride 10 gives a view stride of 20.
                    view = new GeneralMatrix(1 + endRow - startRow, (endColumn - startColumn)
                        / columnStride + 1, data, offset + startRow + stride * startColumn,
                        stride * columnStride, elementOrder);
                }
                else
                {
                    // The row-major case mirrors this: the view's stride is the parent stride
                    // times the row step.
                    view = new GeneralMatrix((endRow - startRow) / rowStride + 1,
                        1 + endColumn - startColumn, data, offset + startRow * stride + startColumn,
                        stride * rowStride, elementOrder);
                }
                return (transposeOperation == TransposeOperation.None
                    || transposeOperation == TransposeOperation.Conjugate)
                    ? view : view.Transpose();
            }
        }

        /// <summary>
        /// Returns a transposed view into the matrix.
        /// </summary>
        /// <returns>
        /// A reference to the matrix transpose.
        /// </returns>
        /// <remarks>
        /// <para>Components in the returned object are references to the
        /// components in the original matrix.</para>
        /// </remarks>
        public override Matrix Transpose()
        {
            // The same array, offset and stride read in the other order is exactly the transpose.
            // Swapping the counts and flipping the order is all that is needed, and no data is
            // copied.
            return new GeneralMatrix(columnCount, rowCount, data, offset, stride,
                elementOrder == MatrixElementOrder.ColumnMajor
                    ? MatrixElementOrder.RowMajor
                    : MatrixElementOrder.ColumnMajor);
        }

        /// <summary>
        /// Computes the specified norm of the matrix.
        /// </summary>
        /// <param name="norm">The <see cref="MatrixNorm"/> to compute.</param>
        /// <returns>The value of the norm.</returns>
        /// <exception cref="ArgumentException">
        /// <para><paramref name="norm"/> is <see cref="MatrixNorm.Two"/> or
        /// <see cref="MatrixNorm.Condition"/>, in which case the respective
        /// norm cannot be computed.</para></exception>
        protected override double NormInternal(MatrixNorm norm)
        {
            int locRowCount = rowCount;
            int locColumnCount = columnCount;
            // Dlange reads the storage as column-major. A row-major matrix is therefore passed
            // with its counts swapped, as its transpose.
            if (elementOrder == MatrixElementOrder.RowMajor)
            {
                locRowCount = columnCount;
                locColumnCount = rowCount;
            }
            return Kernel.Lapack.Dlange(norm,
                locRowCount, locColumnCount, data, offset, stride);
        }

        /// <summary>
        /// Adds the specified matrix to this one, element by element.
        /// </summary>
        /// <param name="matrix">The matrix to add.</param>
        /// <returns>A reference to the matrix after the operation has
        /// completed.</returns>
        /// <exception cref="ArgumentNullException">
        /// <para>The parameter <paramref name="matrix"/> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <para><c>Row count mismatch</c></para>
        /// <para>The number of rows in <paramref name="matrix"/> is not
        ///    equal to the number of rows in this instance.</para>
        /// <para><c>Column count mismatch</c></para>
        /// <para>The number of columns in <paramref name="matrix"/> is not
        ///    equal to the number of columns in this instance.</para>
        /// </exception>
        public GeneralMatrix Add(Matrix matrix)
        {
            return Add(1.0, matrix);
        }

        /// <summary>
        /// Adds the specified matrix, multiplied by the given factor, to this one.
        /// </summary>
        /// <param name="factor">The factor to multiply with.</param>
        /// <param name="matrix">The matrix to add.</param>
        /// <returns>A reference to the matrix after the operation has
        /// completed.</returns>
        /// <exception cref="ArgumentNullException">
        /// <para>The parameter <paramref name="matrix"/> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <para><c>Row count mismatch</c></para>
        /// <para>The number of rows in <paramref name="matrix"/> is not
        ///    equal to the number of rows in this instance.</para>
        /// <para><c>Column count mismatch</c></para>
        /// <para>The number of columns in <paramref name="matrix"/> is not
        ///    equal to the number of columns in this instance.</para>
        /// </exception>
        public GeneralMatrix Add(double factor, Matrix matrix)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            if (matrix.rowCount != rowCount)
            {
                throw RowMismatchException("matrix");
            }
            if (matrix.columnCount != columnCount)
            {
                throw ColumnMismatchException("matrix");
            }
            // A zero factor leaves the matrix unchanged, so it returns before any enumeration. The
            // argument checks above still apply.
            if (factor == 0)
            {
                return this;
            }

            // The two matrices may differ in element order. Walking column by column works for
            // both, because each column view carries its own offset and stride.
            IEnumerator thisEn = Columns.GetEnumerator();
            IEnumerator vecEn = matrix.Columns.GetEnumerator();
            GeneralMatrix generalMatrix = matrix as GeneralMatrix;
            if (generalMatrix != null)
            {
                while (thisEn.MoveNext() && vecEn.MoveNext())
                {
                    GeneralVector tc = (GeneralVector)thisEn.Current;
                    GeneralVector vc = (GeneralVector)vecEn.Current;
                    // Daxpy is given each column's own increment. A column of a row-major matrix
                    // has an increment of stride, not 1.
                    Kernel.Level1.Daxpy(vc.length, factor, vc.data, vc.StorageOffset,
                        vc.stride, tc.data, tc.StorageOffset, tc.stride);
                }
            }
            else
            {
                while (thisEn.MoveNext() && vecEn.MoveNext())
                {
                    GeneralVector tc = (GeneralVector)thisEn.Current;
                    Vector vc = (Vector)vecEn.Current;
                    ((Vector)tc).Add(factor, vc);
                }
            }
            return this;
        }

        /// <summary>
        /// Adds the product of the two specified matrices to this instance.
        /// </summary>
        /// <param name="matrix1">A matrix.</param>
        /// <param name="matrix2">
        /// Another matrix, whose row count equals the column count of
        /// <paramref name="matrix1"/>.
        /// </param>
        /// <returns>A reference to this instance, after the operation has
        /// completed.</returns>
        /// <remarks>
        /// <para>
        /// This is equivalent to the "gaxpy" operation in the General
        /// Matrix Multiplication routine (GEMMM) in BLAS (Basic Linear Algebra
        /// Subroutines), invoked as
        /// <c>dgemm(true, true, ...)</c>
        /// (d stands for double precision)
        /// </para>
        /// </remarks>
        public GeneralMatrix AddProduct(GeneralMatrix matrix1,
            GeneralMatrix matrix2)
        {
            return AddProduct(1.0, matrix1, matrix2);
        }

        /// <summary>
        /// Adds the product of the specified matrices, multiplied by
        /// the specified factor, to this instance.
        /// </summary>
        /// <param name="factor">The factor to multiply with.</param>
        /// <param name="matrix1">A matrix.</param>
        /// <param name="matrix2">
        /// Another matrix, whose row count equals the column count of
        /// <paramref name="matrix1"/>.
        /// </param>
        /// <returns>A reference to this instance, after the operation has
        /// completed.</returns>
        /// <remarks>
        /// <para>This is equivalent to the "gaxpy" operation in the General
        /// Matrix Multiplication routine (GEMMM) in BLAS (Basic Linear Algebra
        /// Subroutines), invoked as
        /// <c>dgemm(true, true, ...)</c>
        /// (d stands for double precision)
        /// </para>
        /// </remarks>
        public GeneralMatrix AddProduct(double factor,
            GeneralMatrix matrix1, GeneralMatrix matrix2)
        {
            if (matrix1 == null)
            {
                ThrowException.ArgumentNull("matrix1");
            }
            if (matrix2 == null)
            {
                ThrowException.ArgumentNull("matrix2");
            }
            if (matrix1.rowCount != rowCount)
            {
                throw RowMismatchException("matrix1");
            }
            if (matrix2.columnCount != columnCount)
            {
                throw ColumnMismatchException("matrix2");
            }
            if (matrix1.columnCount != matrix2.rowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix2",
                    DimensionType.Column, "matrix1");
            }

            // Dgemm works in column-major terms. A row-major operand is its column-major
            // transpose, so it is passed with the Transpose flag.
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                TransposeOperation trans1 = matrix1.elementOrder == MatrixElementOrder.ColumnMajor
                    ? TransposeOperation.None
                    : TransposeOperation.Transpose;
                TransposeOperation trans2 = matrix2.elementOrder == MatrixElementOrder.ColumnMajor
                    ? TransposeOperation.None
                    : TransposeOperation.Transpose;

                Kernel.Level3.Dgemm(trans1, trans2, rowCount, columnCount, matrix1.columnCount,
                    factor, matrix1.data, matrix1.offset, matrix1.stride,
                    matrix2.data, matrix2.offset, matrix2.stride, 1.0, data, offset, stride);
            }
            else
            {
                // A row-major result is stored as the column-major array of C'. Since C' = B'A',
                // the operands are passed to Dgemm in swapped order. An operand that is already
                // row-major then reads as its own transpose and needs no flag.
                TransposeOperation trans1 = matrix1.elementOrder == MatrixElementOrder.RowMajor
                    ? TransposeOperation.None
                    : TransposeOperation.Transpose;
                TransposeOperation trans2 = matrix2.elementOrder == MatrixElementOrder.RowMajor
                    ? TransposeOperation.None
                    : TransposeOperation.Transpose;
                Kernel.Level3.Dgemm(trans2, trans1,
                    columnCount, rowCount, matrix1.columnCount, factor,
                    matrix2.data, matrix2.offset, matrix2.stride,
                    matrix1.data, matrix1.offset, matrix1.stride, 1.0,
                    data, offset, stride);
            }

            return this;
        }

        /// <summary>
        /// Subtracts the product of the specified matrices from this instance.
        /// </summary>
        /// <param name="matrix1">A matrix.</param>
        /// <param name="matrix2">Another matrix, whose row count equals the column count of
        /// <paramref name="matrix1"/>.</param>
        /// <returns>A reference to this instance, after the operation has
        /// completed.</returns>
        public GeneralMatrix SubtractProduct(GeneralMatrix matrix1,
            GeneralMatrix matrix2)
        {
            return AddProduct(-1.0, matrix1, matrix2);
        }

        /// <summary>
        /// Adds the outer product of the given vector with itself.
        /// </summary>
        /// <param name="vector">The vector to compute the outer product with.</param>
        /// <returns>A reference to this instance, after the operation has
        /// completed.</returns>
        /// <remarks>
        /// <para>
        /// This is equivalent to the "ger" operation in the General
        /// Rank-1 Operation routine (GER) in the BLAS (Basic Linear Algebra
        /// Subroutines), invoked as
        /// <c>dger(...)</c>
        /// (d stands for double precision)
        /// </para>
        /// </remarks>
        public GeneralMatrix AddOuterProduct(Vector vector)
        {
            return AddOuterProduct(1.0, vector, vector);
        }

        /// <summary>
        /// Adds the outer product of the given vectors.
        /// </summary>
        /// <param name="factor">The factor to multiply with.</param>
        /// <param name="vector1">A vector.</param>
        /// <param name="vector2">
        /// Another vector.
        /// </param>
        /// <returns>A reference to this instance, after the operation has
        /// completed.</returns>
        /// <remarks>
        /// <para>
        /// This is equivalent to the "ger" operation in the General
        /// Rank-1 Operation routine (GER) in the BLAS (Basic Linear Algebra
        /// Subroutines), invoked as
        /// <c>dger(...)</c>
        /// (d stands for double precision)
        /// </para>
        /// </remarks>
        public GeneralMatrix AddOuterProduct(double factor, Vector vector1,
            Vector vector2)
        {
            if (vector1 == null)
            {
                ThrowException.ArgumentNull("vector1");
            }
            if (vector2 == null)
            {
                ThrowException.ArgumentNull("vector2");
            }
            if (vector1.length != rowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "vector1", DimensionType.Row);
            }
            if (vector2.length != columnCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "vector2", DimensionType.Column);
            }
            if (factor == 0.0)
            {
                return this;
            }

            IDoubleStorage stor1 = vector1 as IDoubleStorage;
            IDoubleStorage stor2 = vector2 as IDoubleStorage;
            if (stor1 != null && stor2 != null)
            {
                // By default the whole vector takes part in the update.
                int stIndex1 = 0;
                int endIndex1 = vector1.Length;
                // For a band vector only the index range from startIndex to endIndex is treated as
                // stored. The update is limited to that block of rows or columns, and its storage
                // offset is used as the first element of that range.
                BandVector bv = vector1 as BandVector;
                if (bv != null)
                {
                    stIndex1 = bv.startIndex;
                    endIndex1 = bv.endIndex;
                }

                int stIndex2 = 0;
                int endIndex2 = vector2.Length;
                bv = vector2 as BandVector;
                if (bv != null)
                {
                    stIndex2 = bv.startIndex;
                    endIndex2 = bv.endIndex;
                }

                if (elementOrder == MatrixElementOrder.ColumnMajor)
                {
                    // The target block starts at element (stIndex1, stIndex2), so the matrix
                    // offset is moved to that element.
                    Kernel.Level2.Dger(endIndex1 - stIndex1, endIndex2 - stIndex2, factor,
                        stor1.StorageArray, stor1.StorageOffset, stor1.StorageIncrement,
                        stor2.StorageArray, stor2.StorageOffset, stor2.StorageIncrement,
                        data, offset + stIndex1 + stIndex2 * stride, stride);
                }
                else
                {
                    // Row-major storage is the transpose, so the roles of the two vectors and of
                    // the row and column counts are swapped for Dger.
                    Kernel.Level2.Dger(endIndex2 - stIndex2, endIndex1 - stIndex1, factor,
                        stor2.StorageArray, stor2.StorageOffset, stor2.StorageIncrement,
                        stor1.StorageArray, stor1.StorageOffset, stor1.StorageIncrement,
                        data, offset + stIndex2 + stIndex1 * stride, stride);
                }
                return this;
            }

            // Without direct storage, column j receives vector2[j] times vector1, which is the
            // same rank-one update done column by column.
            int index = 0;
            foreach (GeneralVector col in Columns)
            {
                ((Vector)col).Add(vector2[index++], vector1);
            }

            return this;
        }

        /// <summary>
        /// Adds the product of the specified vector with itself, multiplied by the given factor, 
        /// to this instance.
        /// </summary>
        /// <param name="factor">The factor to multiply with.</param>
        /// <param name="vector">A vector.</param>
        /// <returns>A reference to this instance, after the operation has
        /// completed.</returns>
        /// <remarks>
        /// <para>
        /// This is equivalent to the "ger" operation in the General
        /// Rank-1 Operation routine (GER) in the BLAS (Basic Linear Algebra
        /// Subroutines), invoked as
        /// <c>dger(...)</c>
        /// (d stands for double precision)
        /// </para>
        /// </remarks>
        public GeneralMatrix AddOuterProduct(double factor, Vector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }
            // The zero-factor check is repeated here. An early return skips the length checks done
            // in the three-argument overload.
            if (factor == 0.0)
            {
                return this;
            }

            return AddOuterProduct(factor, vector, vector);
        }

        /// <summary>
        /// Multiplies the specified matrix with this one and replaces
        /// this one with the result.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method changes the current matrix by multiplying the
        /// specified matrix with it. The product is stored in the current instance.
        /// </para>
        /// </remarks>
        public GeneralMatrix PreMultiply(Matrix matrix)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            if (matrix.columnCount != rowCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "matrix",
                    DimensionType.Row);
            }
            if (matrix.rowCount != rowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix",
                    DimensionType.Row);
            }

            // Each product reads the whole column while the result is written back to it. The
            // scratch vector keeps the inputs intact until the product is complete.
            GeneralVector tempVector = new GeneralVector(rowCount);

            foreach (GeneralVector column in Columns)
            {
                // A beta of 0 makes the previous contents of the scratch vector irrelevant.
                matrix.AddProductToVector(1.0, column, TransposeOperation.None,
                    0.0, tempVector);
                tempVector.CopyTo(column);
            }

            return this;
        }

        /// <summary>
        /// Multiplies this matrix with the specified one and replaces
        /// this one with the result.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method changes the current matrix by multiplying it by
        /// the specified matrix. The product is stored in the current instance.
        /// </para>
        /// </remarks>
        public GeneralMatrix Multiply(Matrix matrix)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            // A square factor keeps each row the same length, so the result fits back in place.
            if (matrix.columnCount != matrix.rowCount)
            {
                throw NotSquareException("matrix");
            }
            if (columnCount != matrix.rowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix",
                    DimensionType.Column);
            }

            // One scratch row is reused for every row. Multiplying a row by the matrix equals the
            // transpose applied to that row, hence the Transpose flag.
            GeneralVector tempVector = new GeneralVector(columnCount);

            foreach (GeneralVector row in Rows)
            {
                matrix.AddProductToVector(1.0, row, TransposeOperation.Transpose,
                    0.0, tempVector);
                tempVector.CopyTo(row);
            }

            return this;
        }

        /// <summary>
        /// Multiplies the matrix with its transpose.
        /// </summary>
        /// <returns>A <see cref="SymmetricMatrix"/> instance that contains the
        /// the result.</returns>
        /// <remarks>
        /// <para>
        /// The method computes a product of the form <c>A * A'</c> where *A* is the
        /// current matrix. The result is a symmetric matrix with a size equal
        /// to the row count of the current matrix.
        /// </para>
        /// </remarks>
        public SymmetricMatrix MultiplyByTranspose()
        {
            return SymmetricMatrix.FromOuterProduct(this);
        }

        /// <summary>
        /// Adds the two specified matrices.
        /// </summary>
        /// <param name="matrix1">A matrix.</param>
        /// <param name="matrix2">Another matrix, of the same dimensions as
        /// <paramref name="matrix1"/></param>
        /// <returns>A new <see cref="GeneralMatrix"/> instance with the
        /// result of the operation.</returns>
        public static GeneralMatrix Add(GeneralMatrix matrix1, GeneralMatrix matrix2)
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
                throw RowMismatchException("matrix1", "matrix2");
            }
            if (matrix2.columnCount != matrix2.columnCount)
            {
                throw ColumnMismatchException("matrix1", "matrix2");
            }

            GeneralMatrix result = new GeneralMatrix(matrix1.rowCount, matrix2.columnCount);
            return Add(matrix1, 1.0, matrix2, result);
        }

        /// <summary>
        /// Adds the two specified matrices, multiplying the
        /// second one by the specified factor, and stores the result in the third matrix.
        /// </summary>
        /// <param name="matrix1">A matrix.</param>
        /// <param name="factor">The factor to multiply with.</param>
        /// <param name="matrix2">Another matrix, of the same dimensions as
        /// <paramref name="matrix1"/></param>
        /// <param name="resultMatrix">A matrix for storing the result.</param>
        /// <returns>A reference to the <paramref name="resultMatrix"/> instance.</returns>
        public static GeneralMatrix Add(
            GeneralMatrix matrix1, double factor,
            GeneralMatrix matrix2, GeneralMatrix resultMatrix)
        {
            if (matrix1 == null)
            {
                ThrowException.ArgumentNull("matrix1");
            }
            if (matrix2 == null)
            {
                ThrowException.ArgumentNull("matrix2");
            }
            if (resultMatrix == null)
            {
                ThrowException.ArgumentNull("resultMatrix");
            }
            if (matrix1.rowCount != matrix2.rowCount)
            {
                throw RowMismatchException("matrix1", "matrix2");
            }
            if (matrix1.columnCount != matrix2.columnCount)
            {
                throw ColumnMismatchException("matrix1", "matrix2");
            }
            if (matrix1.rowCount != resultMatrix.rowCount)
            {
                throw RowMismatchException("resultMatrix", "matrix1");
            }
            if (matrix1.columnCount != resultMatrix.columnCount)
            {
                throw ColumnMismatchException("resultMatrix", "matrix1");
            }

            // A zero factor reduces the operation to a copy of the first matrix.
            if (factor == 0.0)
            {
                matrix1.CopyTo(resultMatrix);
            }
            else
            {

                GeneralMatrix.GeneralMatrixColumnEnumerator thisEn =
                    (GeneralMatrix.GeneralMatrixColumnEnumerator)(object)matrix1.Columns.GetEnumerator();
                GeneralMatrix.GeneralMatrixColumnEnumerator vecEn =
                    (GeneralMatrix.GeneralMatrixColumnEnumerator)(object)matrix2.Columns.GetEnumerator();
                foreach (GeneralVector rc in resultMatrix.Columns)
                {
                    // The three column walks advance together. The dimension checks above make
                    // them equal in length.
                    thisEn.MoveNext();
                    vecEn.MoveNext();
                    GeneralVector tc = thisEn.Current;
                    GeneralVector vc = vecEn.Current;
                    GeneralVector.AddInternal(tc, factor, vc, rc);
                }
            }
            return resultMatrix;
        }

        /// <summary>
        /// Subtracts the specified matrix from another matrix, element by element.
        /// </summary>
        /// <param name="matrix1">The matrix to subtract from.</param>
        /// <param name="matrix2">The matrix to subtract.</param>
        /// <returns>The resulting matrix.</returns>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="matrix1"/> is <b>null</b>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="matrix2"/> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <para><c>Row count mismatch</c></para>
        /// <para>The row counts of <paramref name="matrix1"/> and
        ///    <paramref name="matrix2"/> are different.</para>
        /// <para><c>Column count mismatch</c></para>
        /// <para><paramref name="matrix1"/> and
        ///    <paramref name="matrix2"/> do not have the same number of columns.</para>
        /// </exception>
        public static GeneralMatrix Subtract(GeneralMatrix matrix1, GeneralMatrix matrix2)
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
                throw new DimensionMismatchException(DimensionType.Row, "matrix2",
                    DimensionType.Column, "matrix1");
            }
            if (matrix1.columnCount != matrix2.columnCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "matrix2",
                    DimensionType.Column, "matrix1");
            }

            GeneralMatrix result = new GeneralMatrix(matrix1.rowCount, matrix2.columnCount);
            return Add(matrix1, -1.0, matrix2, result);
        }

        /// <summary>
        /// Subtracts the second specified matrix from the first and stores the
        /// result in the third matrix.
        /// </summary>
        /// <param name="matrix1">The matrix to subtract from.</param>
        /// <param name="matrix2">The matrix to subtract.</param>
        /// <param name="resultMatrix">A matrix for storing the result.</param>
        /// <returns>A reference to the <paramref name="resultMatrix"/> instance.</returns>
        public static GeneralMatrix Subtract(
            GeneralMatrix matrix1, GeneralMatrix matrix2,
            GeneralMatrix resultMatrix)
        {
            return Add(matrix1, -1.0, matrix2, resultMatrix);
        }

        /// <summary>
        /// Multiplies the matrix in place by the given factor.
        /// </summary>
        /// <param name="factor">The factor to multiply the matrix with.</param>
        /// <returns>A reference to this instance, after the operation has
        /// completed.</returns>
        public override Matrix Multiply(double factor)
        {
            // A zero factor clears the matrix directly, without a scaling pass that would keep NaN
            // values.
            if (factor == 0.0)
            {
                SetToZero();
                return this;
            }
            // A factor of 1 changes nothing, so no kernel call is made.
            if (factor == 1.0)
            {
                return this;
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // Scaling is done one stored line at a time with increment 1. Views and appended
                // matrices can have gaps between lines, which must not be touched.
                for (int i = 0; i < columnCount; i++)
                {
                    Kernel.Level1.Dscal(rowCount, factor, data, offset + i * stride, 1);
                }
            }
            else
            {
                for (int i = 0; i < rowCount; i++)
                {
                    Kernel.Level1.Dscal(columnCount, factor, data, offset + i * stride, 1);
                }
            }
            return this;
        }

        /// <summary>
        /// Adds the result of multiplying the matrix with a vector to a given vector.
        /// </summary>
        /// <param name="alpha">The factor to multiply the vector with.</param>
        /// <param name="vector">The vector to multiply the matrix with.</param>
        /// <param name="trans">Specifies if the matrix and the vector should be 
        /// transposed before performing the operation.</param>
        /// <param name="beta">The factor to multiply the <paramref name="resultVector"/>
        /// with before summing.</param>
        /// <param name="resultVector">The vector to sum the product to.</param>
        /// <returns>The resulting vector after the operation has completed.</returns>
        /// <exception cref="ArgumentNullException">
        /// <para>The <paramref name="vector"/> is <b>null</b>.</para>
        /// <para>-or-</para>
        /// <para>The <paramref name="resultVector"/> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <para><c>Dimension mismatch</c></para>
        /// <para>The matrix and the vector do not have compatible dimensions for matrix-vector multiplication.</para>
        /// </exception>
        public override GeneralVector AddProductToVector(double alpha, Vector vector,
            TransposeOperation trans, double beta, GeneralVector resultVector)
        {
            ValidateAddProductToVector(vector, trans, resultVector);

            GeneralVector vec = vector as GeneralVector;
            if (null != vec)
            {
                // Dgemv sees the storage as column-major, where a row-major matrix reads as its
                // transpose, so the requested flag is flipped for row-major storage. For real
                // values Conjugate is treated like None.
                if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
                {
                    trans = (elementOrder == MatrixElementOrder.ColumnMajor)
                         ? TransposeOperation.None
                         : TransposeOperation.Transpose;
                }
                else
                {
                    trans = (elementOrder == MatrixElementOrder.ColumnMajor)
                         ? TransposeOperation.Transpose
                         : TransposeOperation.None;
                }
                if (elementOrder == MatrixElementOrder.ColumnMajor)
                {
                    Kernel.Level2.Dgemv(trans, this.rowCount, this.columnCount,
                        alpha, this.data, this.offset, this.stride,
                        vec.data, vec.offset, vec.stride, beta,
                        resultVector.data, resultVector.offset, resultVector.stride);
                }
                else
                {
                    // The dimensions are given for the stored column-major shape, which for a
                    // row-major matrix is columnCount x rowCount.
                    Kernel.Level2.Dgemv(trans, this.columnCount, this.rowCount,
                        alpha, this.data, this.offset, this.stride,
                        vec.data, vec.offset, vec.stride, beta,
                        resultVector.data, resultVector.offset, resultVector.stride);
                }

                return resultVector;
            }

            BandVector bvec = vector as BandVector;
            if (null != bvec)
            {
                int lrows = this.rowCount;
                int lcols = this.columnCount;
                int lsrtIndex;

                // For a band vector only the columns from startIndex to endIndex meet nonzero
                // entries. The matrix start moves to the first such column, and that dimension
                // shrinks to the band width.
                if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
                {
                    if (elementOrder == MatrixElementOrder.ColumnMajor)
                    {
                        trans = TransposeOperation.None;
                        lsrtIndex = this.offset + bvec.startIndex;
                    }
                    else
                    {
                        trans = TransposeOperation.Transpose;
                        // In row-major order a column step is 1 in the storage, but the band start
                        // still lies across lines, hence startIndex * stride.
                        lsrtIndex = this.offset + bvec.startIndex * this.stride;
                    }
                    lrows = bvec.endIndex - bvec.startIndex;
                }
                else
                {
                    // For a transposed product the band applies to rows instead.
                    if (elementOrder == MatrixElementOrder.ColumnMajor)
                    {
                        trans = TransposeOperation.Transpose;
                        lsrtIndex = this.offset + bvec.startIndex;
                    }
                    else
                    {
                        trans = TransposeOperation.None;
                        lsrtIndex = this.offset + bvec.startIndex * this.stride;
                    }
                    lcols = bvec.endIndex - bvec.startIndex;
                }

                Kernel.Level2.Dgemv(trans, lrows, lcols,
                    alpha, this.data, lsrtIndex, this.stride,
                    bvec.data, bvec.offset, bvec.stride, beta,
                    resultVector.data, resultVector.offset, resultVector.stride);
                return resultVector;
            }

            return base.AddProductToVector(alpha, vector, trans, beta, resultVector);
        }

        /// <summary>
        /// Multiplies the specified matrix with the current matrix.
        /// </summary>
        /// <param name="side">Specified whether the current matrix should be the left matrix 
        /// or the right matrix in the product</param>
        /// <param name="transposeA">Specifies if the current matrix should be transposed 
        /// before multiplication.</param>
        /// <param name="transposeB">Specifies if the matrix should be transposed
        /// before multiplication.</param>
        /// <param name="matrix">The matrix to multiply with the current one.</param>
        /// <returns>A matrix containing the result of the operation.</returns>
        public override Matrix Multiply(MatrixOperationSide side,
            TransposeOperation transposeA, TransposeOperation transposeB, Matrix matrix)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }

            // Any other matrix type is converted first, so the kernel path below applies.
            GeneralMatrix mat2 = (matrix as GeneralMatrix);
            if (null == mat2)
            {
                mat2 = matrix.ToGeneralMatrix();
            }

            if (null != mat2)
            {
                GeneralMatrix mat1 = this;
                // For a right-side product this matrix becomes the right factor. The operands and
                // their transpose flags swap together.
                if (side == MatrixOperationSide.Right)
                {
                    mat1 = mat2;
                    mat2 = this;
                    TransposeOperation temp = transposeA;
                    transposeA = transposeB;
                    transposeB = temp;
                }

                // These are the dimensions of the product after the requested transposes: lrow x
                // lcommon times lcommon x lcol.
                int lrow = transposeA == TransposeOperation.None ? mat1.rowCount : mat1.columnCount;
                int lcommon = transposeA == TransposeOperation.None ? mat1.columnCount : mat1.rowCount;
                int lcol;
                if (transposeB == TransposeOperation.None)
                {
                    if (lcommon != mat2.rowCount)
                    {
                        throw new DimensionMismatchException();
                    }
                    lcol = mat2.columnCount;
                }
                else
                {
                    if (lcommon != mat2.columnCount)
                    {
                        throw new DimensionMismatchException();
                    }
                    lcol = mat2.rowCount;
                }

                // The flags are flipped only after the dimensions are worked out. The flip
                // describes the storage, not the logical operation.
                if (mat1.elementOrder == MatrixElementOrder.RowMajor)
                {
                    transposeA = (transposeA == TransposeOperation.None)
                        ? TransposeOperation.Transpose
                        : TransposeOperation.None;
                }
                if (mat2.elementOrder == MatrixElementOrder.RowMajor)
                {
                    transposeB = (transposeB == TransposeOperation.None)
                        ? TransposeOperation.Transpose
                        : TransposeOperation.None;
                }

                // The result is a new column-major matrix, which is what Dgemm writes with a beta
                // of 0.
                GeneralMatrix result = new GeneralMatrix(lrow, lcol);
                Kernel.Level3.Dgemm(transposeA, transposeB, lrow, lcol, lcommon,
                        1.0, mat1.data, mat1.offset, mat1.stride,
                        mat2.data, mat2.offset, mat2.stride, 0.0,
                        result.data, result.offset, result.stride);

                return result;
            }

            return matrix.Multiply(side == MatrixOperationSide.Right
            ? MatrixOperationSide.Left : MatrixOperationSide.Right, transposeB, transposeA, this);
        }

        /// <summary>
        /// Multiplies the specified matrix with the current matrix.
        /// </summary>
        /// <param name="matrix1">The matrix to multiply with (<paramref name="matrix2"/>).</param>
        /// <param name="matrix2">The matrix to multiply with (<paramref name="matrix1"/>).</param>
        /// <returns>A new matrix with the product of the two given ones.</returns>
        public static GeneralMatrix Multiply(GeneralMatrix matrix1, GeneralMatrix matrix2)
        {
            if (matrix1 == null)
            {
                ThrowException.ArgumentNull("matrix1");
            }
            if (matrix2 == null)
            {
                ThrowException.ArgumentNull("matrix2");
            }
            if (matrix1.columnCount != matrix2.rowCount)
            {
                throw new DimensionMismatchException();
            }

            GeneralMatrix result = new GeneralMatrix(matrix1.rowCount, matrix2.columnCount);
            return Multiply(matrix1, matrix2, result);
        }

        /// <summary>
        /// Multiplies the specified matrix with the current matrix.
        /// </summary>
        /// <param name="matrix1">Left operand of the matrix multiplication.</param>
        /// <param name="matrix2">Right operand of the matrix multiplication.</param>
        /// <param name="resultMatrix">A matrix to store the result.</param>
        /// <returns>The resulting matrix.</returns>
        public static GeneralMatrix Multiply(
            GeneralMatrix matrix1, GeneralMatrix matrix2,
            GeneralMatrix resultMatrix)
        {
            if (matrix1 == null)
            {
                ThrowException.ArgumentNull("matrix1");
            }
            if (matrix2 == null)
            {
                ThrowException.ArgumentNull("matrix2");
            }
            if (resultMatrix == null)
            {
                ThrowException.ArgumentNull("resultMatrix");
            }
            if (matrix1.rowCount != resultMatrix.rowCount)
            {
                throw RowMismatchException("matrix1", "resultMatrix");
            }
            if (matrix2.columnCount != resultMatrix.columnCount)
            {
                throw ColumnMismatchException("matrix2", "resultMatrix");
            }
            if (matrix1.columnCount != matrix2.rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, "matrix2",
                    DimensionType.Row, "matrix1");
            }

            return GeneralMatrix.MultiplyInternal(matrix1, matrix2, resultMatrix, true);
        }

        internal static GeneralMatrix MultiplyInternal(GeneralMatrix matrix1, GeneralMatrix matrix2, GeneralMatrix resultMatrix,
            bool overwrite)
        {
            double beta = overwrite ? 0 : 1;
            // The flags describe storage only. The result is read as column-major, as in the
            // default layout.
            TransposeOperation transposeA = matrix1.ElementOrder == MatrixElementOrder.ColumnMajor ? TransposeOperation.None : TransposeOperation.Transpose;
            TransposeOperation transposeB = matrix2.ElementOrder == MatrixElementOrder.ColumnMajor ? TransposeOperation.None : TransposeOperation.Transpose;
            Kernel.Level3.Dgemm(transposeA, transposeB,
                resultMatrix.rowCount, resultMatrix.columnCount, matrix1.columnCount, 1.0,
                matrix1.data, matrix1.offset, matrix1.stride,
                matrix2.data, matrix2.offset, matrix2.stride,
                beta, resultMatrix.data, resultMatrix.offset, resultMatrix.stride);

            return resultMatrix;
        }

        /// <summary>
        /// Solves the linear system Ax = b.
        /// </summary>
        /// <param name="rightHandSide">On entry, contains the right hand side <c>b</c>; on exit the result <c>x</c>.</param>
        /// <param name="overwrite">
        /// If <b>true</b>, the matrix and the right hand side may be overwritten and changed in the process. Otherwise,
        /// the original data will be preserved.</param>
        /// <returns>
        /// A reference to the <paramref name="rightHandSide"/> instance.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>The <paramref name="rightHandSide"/> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <para><c>Not square</c></para>
        /// <para>The current instance does not have the same number of rows
        /// as it has columns.</para>
        /// <para><c>Dimension mismatch</c></para>
        /// <para>The <see cref="Matrix.RowCount">RowCount</see> of the current instance is not equal
        /// to the <see cref="Vector.Length">Length</see> of <paramref name="rightHandSide"/>.</para>
        /// </exception>
        /// <remarks>
        /// <para>
        /// This method performs a decomposition (and pivoting) of the matrix into
        /// an LU matrix and then solves the system by backsubstitution.
        /// </para>
        /// <para>
        /// If the method is called several times with the same matrix and different right
        /// hand sides, better results will be obtained if the matrix is decomposed once,
        /// and then the decomposition is reused to solve for different right hand sides.
        /// This can be done with the <see cref="LUDecomposition"/> class.
        /// </para>
        /// <para>
        /// This is equivalent to the LAPACK routine GESV (double precision).
        /// </para>
        /// </remarks>
        public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }
            if (rowCount != columnCount)
            {
                throw NotSquareException();
            }
            if (rowCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            }

            // Each call factors the matrix anew. The false argument is passed to the decomposition
            // unchanged, whatever the overwrite flag is.
            LUDecomposition lu = new LUDecomposition(this, false);
            return lu.Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves the linear system Ax = b.
        /// </summary>
        /// <param name="rightHandSide">On entry, contains the right hand side <c>b</c>; on exit the result <c>x</c>.</param>
        /// <param name="overwrite">
        /// If <b>true</b>, the matrix and the right hand side may be overwritten and changed in the process. Otherwise,
        /// the original data will be preserved.</param>
        /// <returns>
        /// A reference to the <paramref name="rightHandSide"/> instance.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>The <paramref name="rightHandSide"/> is <b>null</b>.</para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <para><c>Not square</c></para>
        /// <para>The current instance does not have the same number of rows
        /// as it has columns.</para>
        /// <para><c>Dimension mismatch</c></para>
        /// <para>The <see cref="Matrix.RowCount">RowCount</see> of the current instance is not equal
        /// to the <see cref="Matrix.RowCount">RowCount</see> of <paramref name="rightHandSide"/>.</para>
        /// </exception>
        /// <remarks>
        /// <para>
        /// This method performs a decomposition (and pivoting) of the matrix into
        /// an LU matrix and then solves the system by backsubstitution.
        /// </para>
        /// <para>
        /// If the method is called several times with the same matrix and different right
        /// hand sides, better results will be obtained if the matrix is decomposed once,
        /// and then the decomposition is reused to solve for different right hand sides.
        /// This can be done with the <see cref="LUDecomposition"/> class.
        /// </para>
        /// <para>
        /// This is equivalent to the LAPACK routine GESV (double precision).
        /// </para>
        /// </remarks>
        public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }
            if (rowCount != columnCount)
            {
                throw NotSquareException();
            }
            if (rowCount != rightHandSide.rowCount)
            {
                throw RowMismatchException("rightHandSide");
            }

            LUDecomposition lu = new LUDecomposition(this, false);
            return lu.Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves the linear system A'x = b.
        /// </summary>
        /// <param name="rightHandSide">The right hand side <c>b</c>.</param>
        /// <param name="overwrite">Specifies whether the matrix and the right hand 
        /// side may be overwritten.</param>
        /// <returns>
        /// A reference to the <paramref name="rightHandSide"/> instance.
        /// </returns>
        public override GeneralMatrix SolveTranspose(GeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }
            if (rowCount != columnCount)
            {
                throw NotSquareException();
            }
            if (rowCount != rightHandSide.rowCount)
            {
                throw RowMismatchException("rightHandSide");
            }

            LUDecomposition lu = new LUDecomposition(this, false);
            return lu.SolveTranspose(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves the linear system A'x = b.
        /// </summary>
        /// <param name="rightHandSide">The right hand side <c>b</c>.</param>
        /// <param name="overwrite">Specifies whether the matrix and the
        /// right hand side may be overwritten.</param>
        /// <returns>
        /// A reference to the <paramref name="rightHandSide"/> instance.
        /// </returns>
        public override GeneralVector SolveTranspose(GeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }
            if (rowCount != columnCount)
            {
                throw NotSquareException();
            }
            if (rowCount != rightHandSide.length)
            {
                throw RowMismatchException("rightHandSide");
            }

            LUDecomposition lu = new LUDecomposition(this, false);
            return lu.SolveTranspose(rightHandSide, overwrite);
        }

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize 
        /// the target object.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> to populate with data.</param>
        /// <param name="context">The destination (see <see cref="StreamingContext"/>) for 
        /// this serialization.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                ThrowException.ArgumentNull("info");
            }

            base.GetObjectData(info, context);
            // GetComponents is used, not the raw array, so a view's offset and slack are not
            // serialized.
            double[] components = GetComponents();
            info.AddValue("data", components, components.GetType());
        }

        /// <summary>
        /// Gets the array underlying storage for nonzero values of the
        /// implementing object.
        /// </summary>
        public double[] StorageArray
        {
            get { return data; }
        }

        /// <summary>
        /// Gets the current value of StorageStrategy.Offset
        /// </summary>
        public int StorageOffset
        {
            get { return offset; }
        }

        /// <summary>
        /// Gets the current value of StorageStrategy.Increment
        /// </summary>
        public int StorageIncrement
        {
            get { return stride; }
        }

        object ICloneable.Clone()
        {
            return ToGeneralMatrix();
        }

        void IResizableMatrix.Resize(int rowCount, int columnCount)
        {
            if (rowCount < 0)
            {
                ThrowException.ArgumentOutOfRange("rowCount");
            }
            if (columnCount < 0)
            {
                ThrowException.ArgumentOutOfRange("columnCount");
            }
            // Storage is reallocated only when the matrix grows. Shrinking changes just the
            // counts, and the stride and the rest of the array stay as they are.
            if (rowCount > this.rowCount || columnCount > this.columnCount)
            {
                GeneralMatrix newData = new GeneralMatrix(rowCount, columnCount);
                GetSubmatrix(0, Math.Min(rowCount, this.rowCount) - 1, 0,
                    Math.Min(columnCount, this.columnCount) - 1).
                    CopyTo(newData);
                // The new matrix's storage is taken over. The buffer is now always column-major
                // and packed.
                data = newData.data;
                stride = newData.stride;
                elementOrder = newData.elementOrder;
                offset = newData.offset;
            }
            this.rowCount = rowCount;
            this.columnCount = columnCount;
        }

        void IResizableMatrix.DeleteRow(int row)
        {
            if (row < 0 || row >= rowCount)
            {
                ThrowException.ArgumentOutOfRange("row");
            }

            // Remove any offset in order to simplify the implementation
            if (this.offset != 0)
            {
                CloneData();
            }

            // The count drops first, so loop bounds below use the new count. In row-major order,
            // deleting row 1 of 3 copies row 2 over row 1 and leaves the old last row as unused
            // slack.
            rowCount--;

            if (elementOrder == MatrixElementOrder.RowMajor)
            {
                for (int i = row + 1; i <= rowCount; i++)
                {
                    Array.Copy(data, offset + i * stride, data, offset + (i - 1) * stride, columnCount);
                }
            }
            else
            {
                for (int i = 0; i < columnCount; i++)
                {
                    int index = offset + i * stride + row;
                    // In column-major order each column closes its gap. After the decrement,
                    // rowCount - row elements follow the deleted one.
                    Array.Copy(data, index + 1, data, index, rowCount - row);
                }
            }
        }

        void IResizableMatrix.DeleteColumn(int column)
        {
            if (column < 0 || column >= columnCount)
            {
                ThrowException.ArgumentOutOfRange("column");
            }

            // Remove any offset in order to simplify the implementation
            if (offset != 0)
            {
                CloneData();
            }

            columnCount--;

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                for (int i = column + 1; i <= columnCount; i++)
                {
                    Array.Copy(data, offset + i * stride, data, offset + (i - 1) * stride, rowCount);
                }
            }
            else
            {
                for (int i = 0; i < rowCount; i++)
                {
                    int index = offset + i * stride + column;
                    // Each row closes its gap. After the decrement, columnCount - column elements
                    // follow the deleted one.
                    Array.Copy(data, index + 1, data, index, columnCount - column);
                }
            }
        }

        void IResizableMatrix.DeleteRows(int row, int count)
        {
            if (row < 0 || row >= rowCount)
            {
                ThrowException.ArgumentOutOfRange("row");
            }
            if (count < 0 || count > rowCount - row)
            {
                ThrowException.ArgumentOutOfRange("count");
            }

            // Remove any offset in order to simplify the implementation
            if (offset != 0)
            {
                CloneData();
            }

            rowCount -= count;

            if (elementOrder == MatrixElementOrder.RowMajor)
            {
                // The later rows form one span ending at the last element of the new last row, so
                // a single overlapping Array.Copy moves them. Array.Copy handles overlapping
                // source and target.
                Array.Copy(data, offset + (row + count) * stride, data, offset + row * stride,
                    stride * (rowCount - row - 1) + columnCount);
            }
            else
            {
                for (int i = 0; i < columnCount; i++)
                {
                    // In column-major order every column shifts its tail up by count places.
                    Array.Copy(data, offset + row + count + i * stride, data, offset + row + i * stride,
                        rowCount - row);
                }
            }
        }

        void IResizableMatrix.DeleteColumns(int column, int count)
        {
            if (column < 0 || column >= columnCount)
            {
                ThrowException.ArgumentOutOfRange("column");
            }
            if (count < 0 || count > columnCount - column)
            {
                ThrowException.ArgumentOutOfRange("count");
            }

            // Remove any offset in order to simplify the implementation
            if (offset != 0)
            {
                CloneData();
            }

            columnCount -= count;

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // The later columns form one span ending at the last element of the new last
                // column, so a single overlapping Array.Copy moves them.
                Array.Copy(data, offset + (column + count) * stride,
                    data, offset + column * stride, stride * (columnCount - column - 1) + rowCount);
            }
            else
            {
                for (int i = 0; i < rowCount; i++)
                {
                    Array.Copy(data, offset + column + count + i * stride,
                        data, offset + column + i * stride, columnCount - column);
                }
            }
        }

        void IResizableMatrix.AppendRow()
        {
            // Remove any offset in order to simplify the implementation
            if (offset != 0)
            {
                CloneData();
            }

            if (elementOrder == MatrixElementOrder.RowMajor)
            {
                // The new row goes right after the last row, at rowCount * stride. The array needs
                // that plus one row of columnCount values.
                int newDataLength = rowCount * stride + columnCount;
                if (data.Length < newDataLength)
                {
                    Array.Resize(ref data, newDataLength);
                }
                else
                {
                    // If slack is reused, it is cleared because earlier deletions can leave old
                    // values there.
                    Array.Clear(data, rowCount * stride, columnCount);
                }
            }
            else
            {
                // In column-major order a new row needs one more slot in every column. It fits
                // without moving anything only if there is slack, that is stride > rowCount.
                if (rowCount == stride)
                {
                    int newDataLength = columnCount * (stride + 1);
                    if (data.Length < newDataLength)
                    {
                        Array.Resize(ref data, newDataLength);
                    }
                    // Columns move from last to first. Each target then lies beyond every source
                    // still unread, and column 0 never moves.
                    for (int i = columnCount - 1; i > 0; i--)
                    {
                        Array.Copy(data, offset + i * stride, data, offset + i * (stride + 1), rowCount);
                    }
                    stride++;
                }
                for (int i = 0; i < columnCount; i++)
                {
                    // The new slot at the end of each column is zeroed, whether or not the data
                    // was moved or the slot was slack.
                    data[offset + rowCount + i * stride] = 0;
                }
            }
            rowCount++;
        }

        void IResizableMatrix.AppendRow(Vector data)
        {
            if (data.Length != ColumnCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "data", DimensionType.Column);
            }

            ((IResizableMatrix)this).AppendRow();
            // The row count already includes the new row here, so GetRow accepts the last index.
            data.CopyTo(GetRow(rowCount - 1));
        }

        void IResizableMatrix.AppendColumn()
        {
            // Remove any offset in order to simplify the implementation
            if (offset != 0)
            {
                CloneData();
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                int newDataLength = columnCount * stride + rowCount;
                if (data.Length < newDataLength)
                {
                    Array.Resize(ref data, newDataLength);
                }
                else
                {
                    Array.Clear(data, columnCount * stride, rowCount);
                }
            }
            else
            {
                if (columnCount == stride)
                {
                    int newDataLength = rowCount * (stride + 1);
                    if (data.Length < newDataLength)
                    {
                        Array.Resize(ref data, newDataLength);
                    }
                    for (int i = rowCount - 1; i > 0; i--)
                    {
                        Array.Copy(data, offset + i * stride, data, offset + i * (stride + 1), columnCount);
                    }
                    stride++;
                }
                for (int i = 0; i < rowCount; i++)
                {
                    data[offset + columnCount + i * stride] = 0;
                }
            }
            columnCount++;
        }

        void IResizableMatrix.AppendColumn(Vector data)
        {
            if (data.Length != RowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "data", DimensionType.Row);
            }

            ((IResizableMatrix)this).AppendColumn();
            data.CopyTo(GetColumn(columnCount - 1));
        }

        void IResizableMatrix.AppendRows(Matrix data)
        {
            ((IResizableMatrix)this).InsertRows(rowCount, data);
        }

        void IResizableMatrix.AppendColumns(Matrix data)
        {
            ((IResizableMatrix)this).InsertColumns(columnCount, data);
        }

        void IResizableMatrix.InsertRow(int index, Vector data)
        {
            // Inserting at the end is an append and is handled before the range check, which
            // allows index == rowCount.
            if (index == rowCount)
            {
                ((IResizableMatrix)this).AppendRow(data);
                return;
            }
            if (index < 0 || index > rowCount)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            if (data.Length != ColumnCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "data", DimensionType.Column);
            }

            // Remove any offset in order to simplify the implementation
            if (offset != 0)
            {
                CloneData();
            }

            if (elementOrder == MatrixElementOrder.RowMajor)
            {
                // The array needs room for one more row after the current last row.
                int newDataLength = rowCount * stride + columnCount;
                if (this.data.Length < newDataLength)
                {
                    Array.Resize(ref this.data, newDataLength);
                }
                // Everything from the insert position to the end of the array moves one row
                // forward, opening a gap at index.
                Array.Copy(this.data, offset + index * stride, this.data, offset + (index + 1) * stride,
                    this.data.Length - offset - (index + 1) * stride);
            }
            else
            {
                // Without slack in the columns, each column must widen by one. Otherwise the rows
                // already fit and each column shifts its rows from index on by one into the slack.
                if (rowCount == stride)
                {
                    int newDataLength = columnCount * (stride + 1);
                    if (this.data.Length < newDataLength)
                    {
                        Array.Resize(ref this.data, newDataLength);
                    }
                    // Columns are processed from last to first so no unread data is overwritten.
                    // For each column, the part below index moves first, one slot further, leaving
                    // the gap.
                    for (int i = columnCount - 1; i >= 0; i--)
                    {
                        Array.Copy(this.data, offset + index + i * stride, this.data,
                            offset + index + 1 + i * (stride + 1), rowCount - index);
                        // Column 0's head part, the rows above index, stays in place, so the loop
                        // stops before copying it.
                        if (i == 0)
                        {
                            break;
                        }
                        Array.Copy(this.data, offset + i * stride, this.data, offset + i * (stride + 1),
                            index);
                    }
                    stride++;
                }
                else
                {
                    for (int i = 0; i < columnCount; i++)
                    {
                        Array.Copy(this.data, offset + index + i * stride, this.data,
                            offset + index + 1 + i * stride, rowCount - index);
                    }
                }
            }
            // The count rises before the copy, so GetRow(index) sees the gap row as part of the
            // matrix.
            rowCount++;
            data.CopyTo(GetRow(index));
        }

        void IResizableMatrix.InsertColumn(int index, Vector data)
        {
            if (index == columnCount)
            {
                ((IResizableMatrix)this).AppendColumn(data);
                return;
            }
            if (index < 0 || index > columnCount)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            if (data.Length != RowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "data", DimensionType.Row);
            }

            // Remove any offset in order to simplify the implementation
            if (offset != 0)
            {
                CloneData();
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                int newDataLength = columnCount * stride + rowCount;
                if (this.data.Length < newDataLength)
                {
                    Array.Resize(ref this.data, newDataLength);
                }
                // Everything from the insert position to the end of the array moves one column
                // forward, opening a gap at index.
                Array.Copy(this.data, offset + index * stride, this.data, offset + (index + 1) * stride,
                    this.data.Length - offset - (index + 1) * stride);
            }
            else
            {
                if (columnCount == stride)
                {
                    int newDataLength = rowCount * (stride + 1);
                    if (this.data.Length < newDataLength)
                    {
                        Array.Resize(ref this.data, newDataLength);
                    }
                    // This mirrors InsertRow for row-major storage: rows widen by one from last to
                    // first, and the tail after index moves one slot further.
                    for (int i = rowCount - 1; i >= 0; i--)
                    {
                        Array.Copy(this.data, offset + index + i * stride, this.data,
                            offset + index + 1 + i * (stride + 1), columnCount - index);
                        if (i == 0)
                        {
                            break;
                        }
                        Array.Copy(this.data, offset + i * stride, this.data, offset + i * (stride + 1),
                            index);
                    }
                    stride++;
                }
            }
            columnCount++;
            data.CopyTo(GetColumn(index));
        }

        void IResizableMatrix.InsertRows(int index, Matrix data)
        {
            if (index < 0 || index > rowCount)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            if (data.columnCount != columnCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, "data", DimensionType.Column);
            }

            // Remove any offset in order to simplify the implementation
            if (offset != 0)
            {
                CloneData();
            }

            if (elementOrder == MatrixElementOrder.RowMajor)
            {
                // The array must reach the last element of the final row: (rows after insertion -
                // 1) * stride + columnCount.
                int newDataLength = (rowCount + data.rowCount - 1) * stride + columnCount;
                if (this.data.Length < newDataLength)
                {
                    Array.Resize(ref this.data, newDataLength);
                }
                // When appending at the end, nothing needs to move.
                if (index < rowCount)
                {
                    Array.Copy(this.data, offset + index * stride, this.data,
                        offset + (index + data.rowCount) * stride,
                        this.data.Length - offset - (index + data.rowCount) * stride);
                }
            }
            else
            {
                // Only when the combined rows exceed the column stride must every column widen by
                // data.rowCount. Otherwise the slack already holds them.
                if (rowCount + data.RowCount > stride)
                {
                    int newDataLength = columnCount * (stride + data.rowCount);
                    if (this.data.Length < newDataLength)
                    {
                        Array.Resize(ref this.data, newDataLength);
                    }
                    for (int i = columnCount - 1; i >= 0; i--)
                    {
                        // The part of each column below index moves past the new block of rows.
                        // Columns go from last to first so later sources are not overwritten.
                        Array.Copy(this.data, offset + index + i * stride, this.data,
                            offset + index + data.rowCount + i * (stride + data.rowCount),
                            rowCount - index);
                        if (i == 0)
                        {
                            break;
                        }
                        Array.Copy(this.data, offset + i * stride, this.data,
                            offset + i * (stride + data.rowCount), index);
                    }
                    stride += data.rowCount;
                }
            }
            // The count rises before the copy, so the target submatrix is within range.
            rowCount += data.rowCount;
            data.CopyTo(GetSubmatrix(index, index + data.rowCount - 1, 0, columnCount - 1));
        }

        void IResizableMatrix.InsertColumns(int index, Matrix data)
        {
            if (index < 0 || index > columnCount)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            if (data.rowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, "data", DimensionType.Row);
            }

            // Remove any offset in order to simplify the implementation
            if (offset != 0)
            {
                CloneData();
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // The array must reach the last element of the final column: (columns after
                // insertion - 1) * stride + rowCount.
                int newDataLength = (columnCount + data.columnCount - 1) * stride + rowCount;
                if (this.data.Length < newDataLength)
                {
                    Array.Resize(ref this.data, newDataLength);
                }
                if (index < columnCount)
                {
                    Array.Copy(this.data, offset + index * stride, this.data,
                        offset + (index + data.columnCount) * stride,
                        this.data.Length - offset - (index + data.columnCount) * stride);
                }
            }
            else
            {
                // Only when the combined columns exceed the row stride must every row widen by
                // data.columnCount.
                if (columnCount + data.ColumnCount > stride)
                {
                    int newDataLength = rowCount * (stride + data.columnCount);
                    if (this.data.Length < newDataLength)
                    {
                        Array.Resize(ref this.data, newDataLength);
                    }
                    for (int i = rowCount - 1; i >= 0; i--)
                    {
                        Array.Copy(this.data, offset + index + i * stride, this.data,
                            offset + index + data.columnCount + i * (stride + data.columnCount),
                            columnCount - index);
                        if (i == 0)
                        {
                            break;
                        }
                        Array.Copy(this.data, offset + i * stride, this.data,
                            offset + i * (stride + data.columnCount), index);
                    }
                    stride += data.columnCount;
                }
            }
            columnCount += data.columnCount;
            data.CopyTo(GetSubmatrix(0, rowCount - 1, index, index + data.columnCount - 1));
        }

        /// <summary>
        /// The number of rows removed need not match the rows inserted, so the row count can
        /// change. The delete runs first, so index refers to the shortened matrix.
        /// </summary>
        void IResizableMatrix.ReplaceRows(int index, int count, Matrix data)
        {
            ((IResizableMatrix)this).DeleteRows(index, count);
            ((IResizableMatrix)this).InsertRows(index, data);
        }

        void IResizableMatrix.ReplaceColumns(int index, int count, Matrix data)
        {
            ((IResizableMatrix)this).DeleteColumns(index, count);
            ((IResizableMatrix)this).InsertColumns(index, data);
        }

        /// <summary>
        /// A single vector instance is reused for every row. Only its offset moves, so a reference
        /// to Current changes as the enumeration advances. Copy a row if it must outlive the next
        /// MoveNext.
        /// </summary>
        private struct GeneralMatrixRowEnumerator : IEnumerator<GeneralVector>, IEnumerator<Vector>
        {
            private GeneralMatrix matrix;
            private GeneralVector current;
            private int row;

            private int stride;

            public GeneralMatrixRowEnumerator(GeneralMatrix m)
            {
                matrix = m;
                // GetRow(0) gives a vector with the right length and increment. Enumerating a
                // matrix with no rows fails here, since row 0 does not exist.
                current = (GeneralVector)m.GetRow(0);
                row = -1;

                // This is the step between row starts: 1 in column-major order, stride in
                // row-major order.
                stride = matrix.ElementOrder == MatrixElementOrder.ColumnMajor ? 1 : matrix.stride;
                // The offset starts one step before the first row, so the first MoveNext lands on
                // row 0.
                current.offset = matrix.offset - stride;
            }

            public void Reset()
            {
                row = -1;
                current.offset = matrix.offset - stride;
            }

            public bool MoveNext()
            {
                row++;
                // After the end, further MoveNext calls keep incrementing the row past rowCount
                // and return true again. Callers must stop at the first false.
                if (row == matrix.rowCount)
                {
                    return false;
                }
                current.offset += stride;
                return true;
            }

            object IEnumerator.Current
            {
                get
                {
                    if (row < 0)
                    {
                        throw Messages.EnumNotStartedException();
                    }
                    if (row >= matrix.rowCount)
                    {
                        throw Messages.EnumFinishedException();
                    }
                    return current;
                }
            }

            public GeneralVector Current
            {
                get
                {
                    if (row < 0)
                    {
                        throw Messages.EnumNotStartedException();
                    }
                    if (row >= matrix.rowCount)
                    {
                        throw Messages.EnumFinishedException();
                    }
                    return current;
                }
            }

            public void Dispose()
            {
            }
            #region IEnumerator<Vector> Members

            Vector IEnumerator<Vector>.Current
            {
                get
                {
                    if (row < 0)
                    {
                        throw Messages.EnumNotStartedException();
                    }
                    if (row >= matrix.rowCount)
                    {
                        throw Messages.EnumFinishedException();
                    }
                    return current;
                }
            }

            #endregion
        }

        private struct GeneralMatrixColumnEnumerator : IEnumerator<Vector>, IEnumerator<GeneralVector>
        {
            private GeneralMatrix matrix;
            private GeneralVector current;
            private int column;
            private int stride;

            public GeneralMatrixColumnEnumerator(GeneralMatrix m)
            {
                matrix = m;
                // As with rows, one column vector is reused, and enumerating a matrix with no
                // columns fails on GetColumn(0).
                current = (GeneralVector)m.GetColumn(0);
                column = -1;
                // This is the step between column starts: stride in column-major order, 1 in
                // row-major order.
                stride = matrix.ElementOrder == MatrixElementOrder.ColumnMajor ? m.stride : 1;
                current.offset = matrix.offset - stride;
            }

            public void Reset()
            {
                column = -1;
                current.offset = matrix.offset - stride;
            }

            public bool MoveNext()
            {
                column++;
                // The >= test keeps returning false after the end, unlike the row enumerator.
                if (column >= matrix.columnCount)
                {
                    return false;
                }
                current.offset += stride;
                return true;
            }

            object IEnumerator.Current
            {
                get
                {
                    if (column < 0)
                    {
                        throw Messages.EnumNotStartedException();
                    }
                    if (column >= matrix.columnCount)
                    {
                        throw Messages.EnumFinishedException();
                    }
                    return current;
                }
            }

            Vector IEnumerator<Vector>.Current
            {
                get { return Current; }
            }

            public void Dispose()
            {
            }

            public GeneralVector Current
            {
                get
                {
                    if (column < 0)
                    {
                        throw Messages.EnumNotStartedException();
                    }
                    if (column >= matrix.columnCount)
                    {
                        throw Messages.EnumFinishedException();
                    }
                    return current;
                }
            }
        }
    }
}
