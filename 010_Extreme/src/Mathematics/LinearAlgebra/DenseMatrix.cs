using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a dense matrix.
    /// </summary>
    [Serializable]
    public class DenseMatrix : Matrix, IDoubleStorage, ICloneable, ISerializable, IResizableMatrix
    {
        #region Private fields

        /// <summary>
        /// The components are stored in a specific order and with a specific overhead
        /// to optimize interoperability with the BLAS libraries.
        /// </summary>
        private Extreme.Collections.Array2D<double> storage;

        /// <summary>
        /// Specifies whether the elements in <c>storage</c> are stored by row or column.
        /// </summary>
        internal MatrixElementOrder elementOrder;
        #endregion

        #region Public constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseMatrix" /> class of
        /// the specified dimensions. The elements will <b>not</b> be initialized.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        [Obsolete("Use the corresponding Matrix.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount)
            : this(rowCount, columnCount, MatrixElementOrder.ColumnMajor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseMatrix" /> class of
        /// the specified dimensions. The elements will <b>not</b> be initialized.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="elementOrder">The <see cref="MatrixElementOrder" /> used to 
        /// order the elements of the matrix in memory.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="rowCount" />
        /// or <paramref name="columnCount" /> is less than zero.</exception>
        public DenseMatrix(int rowCount, int columnCount, MatrixElementOrder elementOrder)
            : base(rowCount, columnCount)
        {
            if (rowCount < 0)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }
            if (columnCount < 0)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }

            this.elementOrder = elementOrder;
            // Column-major storage has RowCount as its leading dimension. For row-major the
            // dimensions are swapped, so the array holds the transpose and GetValue and SetValue
            // swap the indices to match.
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                this.elementOrder = MatrixElementOrder.ColumnMajor;
                this.storage = new Extreme.Collections.Array2D<double>(rowCount, columnCount);
            }
            else
            {
                this.elementOrder = MatrixElementOrder.RowMajor;
                this.storage = new Extreme.Collections.Array2D<double>(columnCount, rowCount);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseMatrix" /> class from 
        /// a two-dimensional array. The elements are stored in the matrix object
        /// in row-major order.
        /// </summary>
        /// <param name="values">A two-dimensional array containing the values.</param>
        /// <exception cref="ArgumentNullException">
        /// A <c>null</c> reference was passed as parameter <paramref name="values" />.
        /// </exception>
        [Obsolete("Use the corresponding Matrix.Create() method instead.")]
        public DenseMatrix(double[,] values)
            : base(0, 0)
        {
            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("components");
            }

            // GetUpperBound + 1 is the length of each dimension. An array with a zero-length
            // dimension gives 0 and results in an empty matrix.
            this.rowCount = values.GetUpperBound(0) + 1;
            this.columnCount = values.GetUpperBound(1) + 1;

            // The storage is laid out row-major, with ColumnCount values per row, matching the
            // row-by-row fill below.
            this.storage = new Extreme.Collections.Array2D<double>(columnCount, rowCount);

            int index = 0;
            this.elementOrder = MatrixElementOrder.RowMajor;

            for (int i = 0; i < this.rowCount; i++)
            {
                for (int j = 0; j < this.columnCount; j++)
                {
                    // The fill assumes a contiguous array starting at 0 with leading dimension
                    // ColumnCount, so index walks it sequentially.
                    this.storage.Values[index++] = values[i, j];
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseMatrix"/> class during deserialization.
        /// </summary>
        /// <param name="info">
        /// The <see cref="SerializationInfo" /> that contains the serialized object data.
        /// </param>
        /// <param name="context">
        /// The <see cref="StreamingContext" /> that contains the contextual information about the source or destination.
        /// </param>
        protected DenseMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (ReferenceEquals(info, null))
            {
                throw new ArgumentNullException("info");
            }

            // The serialized values are read as column-major with leading dimension rowCount.
            // GetObjectData writes them with ToArray.
            this.elementOrder = MatrixElementOrder.ColumnMajor;
            double[] array = (double[])info.GetValue("values", typeof(double[]));
            this.storage = new Extreme.Collections.Array2D<double>(array, 0, rowCount);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseMatrix"/> class from the given array of components.
        /// The array is treated as containing the components in column-major order.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns.
        /// </param>
        /// <param name="values">
        /// An array containing the values of the matrix in an array with <paramref name="rowCount" /> * <paramref name="columnCount" /> elements.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="values" /> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Parameter <paramref name="rowCount" /> or <paramref name="columnCount" /> is less than zero.
        /// </exception>
        /// <remarks>
        /// A copy of the array is made for the new matrix object, so subsequent
        /// modifications to the array do not change the matrix.
        /// </remarks>
        [Obsolete("Use the corresponding Matrix.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, double[] values)
            : this(rowCount, columnCount, values, MatrixElementOrder.ColumnMajor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseMatrix"/> class from the given array of components.
        /// The array is treated as containing the components in column-major order.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns.
        /// </param>
        /// <param name="values">
        /// An array containing the values of the matrix in an array with <paramref name="rowCount" /> * <paramref name="columnCount" /> elements.
        /// </param>
        /// <param name="reuseComponentArray">
        /// If <c>true</c>, the constructor uses the <b>original array</b> for its
        /// internal data structures. If <c>false</c>, a copy of the array is made
        /// for the new matrix object.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="values" /> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Parameter <paramref name="rowCount" /> or <paramref name="columnCount" /> is less than zero.
        /// </exception>
        /// <remarks>
        /// The matrix object can use the original array for its data structures
        /// directly. Because the components are grouped in column-major order,
        /// updating entries in the array will update the entries of the matrix object,
        /// effectively creating two references to the same object. This option is
        /// useful for updating or querying only entries, but not grouping columns
        /// or rows.
        /// </remarks>
        [Obsolete("Use the corresponding Matrix.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, double[] values, bool reuseComponentArray)
            : this(rowCount, columnCount, values, MatrixElementOrder.ColumnMajor, reuseComponentArray)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseMatrix"/> class from the given array of components.
        /// The array is treated as containing the components in the order specified by <c>elementOrder</c>.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns.
        /// </param>
        /// <param name="values">
        /// An array containing the components of the matrix in an array with <paramref name="rowCount" /> * <paramref name="columnCount" /> elements.
        /// </param>
        /// <param name="elementOrder">
        /// The order of the matrix components in the specified <paramref name="values" /> array.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="values" /> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Parameter <paramref name="rowCount" /> or <paramref name="columnCount" /> is less than zero.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Parameter <paramref name="values" /> does not have sufficient elements to fill a
        /// matrix of the given dimensions.
        /// </exception>
        /// <remarks>
        /// A copy of the array is made for the new matrix object, so subsequent
        /// modifications to the array do not change the matrix.
        /// </remarks>
        [Obsolete("Use the corresponding Matrix.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, double[] values, MatrixElementOrder elementOrder)
            : this(rowCount, columnCount, values, elementOrder, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseMatrix"/> class from the given array of components.
        /// The array is treated as containing the components in the order specified by <c>elementOrder</c>.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns.
        /// </param>
        /// <param name="values">
        /// An array containing the components of the matrix in an array with <paramref name="rowCount" /> * <paramref name="columnCount" /> elements.
        /// </param>
        /// <param name="elementOrder">
        /// The order of the matrix components in the specified <paramref name="values" /> array.
        /// </param>
        /// <param name="reuseComponentArray">
        /// If <c>true</c>, the constructor uses the <b>original array</b> for its
        /// internal data structures. If <c>false</c>, a copy of the array is made
        /// for the new matrix object.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="values" /> is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Parameter <paramref name="rowCount" /> or <paramref name="columnCount" /> is less than zero.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Parameter <paramref name="values" /> does not have sufficient elements to fill a
        /// matrix of the given dimensions.
        /// </exception>
        /// <remarks>
        /// The matrix object can use the original array for its data structures
        /// directly. In that case, updating entries in the array will update the entries
        /// of the matrix object, effectively creating two references to the same object.
        /// </remarks>
        [Obsolete("Use the corresponding Matrix.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, double[] values, MatrixElementOrder elementOrder, bool reuseComponentArray)
            : base(rowCount, columnCount)
        {
            if (ReferenceEquals(values, null))
            {
                throw new ArgumentNullException("values");
            }
            if (rowCount < 0)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }
            if (columnCount < 0)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }
            // The product is computed in 64 bits so that large dimensions cannot overflow int and
            // slip past the length check.
            if (values.Length < (long)rowCount * (long)columnCount)
            {
                throw new ArgumentException("The components array does not contain enough elements.");
            }

            // Without a copy, the matrix aliases the caller's array, and later writes by either
            // side are seen by both.
            if (!reuseComponentArray)
            {
                values = (double[])values.Clone();
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                this.elementOrder = MatrixElementOrder.ColumnMajor;
                // The leading dimension is the length of one stored line: rowCount for
                // column-major, columnCount for row-major.
                this.storage = new Extreme.Collections.Array2D<double>(values, 0, rowCount);
            }
            else
            {
                this.elementOrder = MatrixElementOrder.RowMajor;
                this.storage = new Extreme.Collections.Array2D<double>(values, 0, columnCount);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseMatrix"/> class, and sets the 
        /// value of all entries to the given <paramref name="value"/>.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns.
        /// </param>
        /// <param name="value">
        /// The value to which to set all elements.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Parameter <paramref name="rowCount" /> or <paramref name="columnCount" /> is less than zero.
        /// </exception>
        [Obsolete("Use the corresponding Matrix.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, double value)
            : this(rowCount, columnCount, MatrixElementOrder.ColumnMajor)
        {
            // The filler runs column by column over views that share storage, so each SetValue
            // writes straight into the matrix.
            foreach (DenseVector column in this.Columns)
            {
                Vector ignore = column.SetValue(value);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseMatrix"/> class, and sets the 
        /// entries using the given <paramref name="filler"/> function.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns.
        /// </param>
        /// <param name="filler">
        /// A function used to initialize the elements of the matrix.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Parameter <paramref name="rowCount" /> or <paramref name="columnCount" /> is less than zero.
        /// </exception>
        [Obsolete("Use the corresponding Matrix.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, Func<int, int, double> filler)
            : this(rowCount, columnCount, MatrixElementOrder.ColumnMajor)
        {
            if (ReferenceEquals(filler, null))
            {
                throw new ArgumentNullException("filler");
            }

            // The filler is called once per element in row-major visiting order, whatever the
            // storage order.
            for (int row = 0; row < rowCount; row++)
            {
                for (int column = 0; column < columnCount; column++)
                {
                    this.SetValue(filler(row, column), row, column);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DenseMatrix"/> class from the given array of components.
        /// The array is treated as containing the components in the order specified by <c>elementOrder</c>.
        /// </summary>
        /// <param name="rowCount">
        /// The number of rows.
        /// </param>
        /// <param name="columnCount">
        /// The number of columns.
        /// </param>
        /// <param name="values">
        /// An array containing the components of the matrix in an array with <paramref name="rowCount" /> * <paramref name="columnCount" /> elements.
        /// </param>
        /// <param name="offset">
        /// The offset of the first matrix element in the specified array.
        /// </param>
        /// <param name="stride">
        /// The offset between valid elements.
        /// </param>
        /// <param name="elementOrder">The 
        /// <see cref="MatrixElementOrder" /> used to 
        /// order the elements of the matrix in memory.
        /// </param>
        [Obsolete("Use the corresponding Matrix.Create() method instead.")]
        public DenseMatrix(int rowCount, int columnCount, double[] values, int offset, int stride, MatrixElementOrder elementOrder)
            : base(rowCount, columnCount)
        {
            // No validation happens here. The caller must supply an array, offset and stride that
            // cover every element for the given order.
            storage = new Extreme.Collections.Array2D<double>(values, offset, stride);
            this.elementOrder = elementOrder;
        }

        /// <summary>
        /// This constructor adopts the given storage as is without copying. The new matrix and the
        /// storage owner see each other's writes.
        /// </summary>
        internal DenseMatrix(int rowCount, int columnCount, Extreme.Collections.Array2D<double> storage ,
            MatrixElementOrder elementOrder)
            : base(rowCount, columnCount)
        {
            this.storage = storage;
            this.elementOrder = elementOrder;
        }
        #endregion

        /// <summary>
        /// Gets the identity matrix of the specified dimension.
        /// </summary>
        /// <param name="dimension">The number of rows and columns.</param>
        /// <returns>The identity matrix of the specified dimension.</returns>
        public static DenseMatrix GetIdentity(int dimension)
        {
            DenseMatrix result = Matrix.Create(dimension, dimension);
            // Diagonal elements are ld + 1 apart in either storage order, so a single stride
            // reaches all of them. For example, with dimension 3 and ld 3 they are at 0, 4 and 8.
            int index = result.StorageOffset;
            for (int i = 0; i < dimension; i++)
            {
                result.StorageArray[index] = 1;
                index += result.StorageIncrement + 1;
            }

            return result;
        }

        #region General properties

        #region ElementOrder property

        /// <summary>
        /// Gets a value that indicates the order in which the matrix elements
        /// are stored in memory.
        /// </summary>
        /// <remarks>
        /// Column-major matrices store the components in an array, column
        /// after column. Row-major matrices store the components row for row.
        /// When dealing with native code, you sometimes need to know this ordering.
        /// Across the indexing range of the direct component accessors, you can of
        /// course always assume the order specified by the indexer is used.
        /// </remarks>
        public override MatrixElementOrder ElementOrder
        {
            get { return this.elementOrder; }
        }
        #endregion

        #region IsSparse property

        /// <summary>
        /// Gets a value that indicates whether this matrix is stored in a sparse
        /// representation.
        /// </summary>
        /// <value>
        /// Always returns <c>false</c>.
        /// </value>
        public override bool IsSparse
        {
            get { return false; }
        }

        #endregion

        #region CanReshape property

        /// <summary>
        /// Gets a value indicating whether the matrix can be reshaped (see <see cref="Reshape" />).
        /// </summary>
        /// <remarks>
        /// The <c>Reshape</c> method requires that the elements of the matrix
        /// be stored in consecutive order. A matrix need not be contiguous
        /// if its elements are not stored in sequential order in the underlying
        /// array (if it is a sub matrix of another matrix).
        /// </remarks>
        public override bool CanReshape
        {
            get
            {
                // Reshaping treats storage as one unbroken column-major run. That requires no
                // padding between columns (ld equals RowCount) and column-major order.
                return storage.LeadingDimension == RowCount
                    && this.elementOrder == MatrixElementOrder.ColumnMajor;
            }
        }
        #endregion

        #region ReshapeAsVector method

        /// <summary>
        /// Reshapes the matrix as a vector.
        /// </summary>
        /// <returns>
        /// A <see cref="DenseVector" /> instance that shares its underlying
        /// data storage with the matrix.
        /// </returns>
        /// <remarks>
        /// The vector is filled in column major order.
        /// </remarks>
        /// <exception cref="InvalidOperationException">
        /// The matrix cannot be reshaped because it is not contiguous 
        /// (see <see cref="CanReshape" />).
        /// </exception>
        public override Vector ReshapeAsVector()
        {
            if (!CanReshape)
            {
                throw new InvalidOperationException();
            }

            // The vector is a view over the contiguous block and copies nothing. Writes to it
            // change the matrix.
            return Vector.Create(
                RowCount * ColumnCount, this.Storage.AsArraySlice());
        }

        #endregion

        #region Reshape method
        /// <summary>
        /// Reshapes the matrix as another matrix with the given dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows in the new matrix.</param>
        /// <param name="columnCount">The number of columns in the new matrix.</param>
        /// <returns>A <see cref="DenseMatrix" /> instance that shares its underlying
        /// data storage with the current instance and is stored in column-major order.</returns>
        /// <exception cref="InvalidOperationException">
        /// The matrix cannot be reshaped because it is not contiguous 
        /// (see <see cref="CanReshape" />).
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// The <paramref name="rowCount" /> and <paramref name="columnCount" />
        /// parameters are invalid for the dimensions of the current matrix.
        /// </exception>
        public override Matrix Reshape(int rowCount, int columnCount)
        {
            if (!CanReshape)
            {
                throw new InvalidOperationException();
            }

            // The element count must be preserved. For example, a 2x6 matrix can become 3x4 but
            // not 3x5.
            if (this.RowCount * this.ColumnCount != rowCount * columnCount)
            {
                throw new DimensionMismatchException();
            }

            // The new leading dimension equals the new row count, so the shared block is
            // reinterpreted column by column without copying.
            return Matrix.Create(
                rowCount,
                columnCount,
                new Extreme.Collections.Array2D<double>(
                    this.Storage.Values, this.Storage.Offset, rowCount),
                MatrixElementOrder.ColumnMajor);
        }
        #endregion
        #endregion

        #region Value accessors

        #region IsElementWritable method

        /// <summary>
        /// Gets a value indicating whether an element can be set to a value.
        /// </summary>
        /// <param name="row">
        /// The zero-based index of the row of the entry.
        /// </param>
        /// <param name="column">
        /// The zero-based index of the column of the entry.
        /// </param>
        /// <returns>
        /// <c>True</c> if the entry at the specified indices can be set; 
        /// otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>
        /// Parameter <paramref name="row" /> does not fall in the range of valid
        /// row indices for this matrix.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// Parameter <paramref name="column" /> does not fall in the range of valid
        /// column indices for this matrix.
        /// </para>
        /// </exception>
        public override bool IsElementWritable(int row, int column)
        {
            // Every element of a dense matrix is writable. Only the indices are validated.
            if (row < 0 || row >= rowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (column < 0 || column >= columnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            return true;
        }
        #endregion

        #region GetValue method

        /// <summary>
        /// Gets the value of an entry in the matrix.
        /// </summary>
        public override double GetValue(int row, int column)
        {
            // Row-major storage holds the transpose, so the indices are swapped when reading.
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                return storage[row, column];
            }
            else
            {
                return storage[column, row];
            }
        }
        #endregion

        #region SetValue method

        /// <summary>
        /// Sets the value of an entry in the matrix.
        /// </summary>
        public override void SetValue(double value, int row, int column)
        {
            // Writes swap the indices in the same way as GetValue.
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                storage[row, column] = value;
            }
            else
            {
                storage[column, row] = value;
            }
        }
        #endregion

        #region SetToZero method

        /// <summary>
        /// Sets all entries of the matrix to <c>0</c>.
        /// </summary>
        public override void SetToZero()
        {
            if (storage.LeadingDimension == (elementOrder == MatrixElementOrder.ColumnMajor ? RowCount : ColumnCount))
            {
                // In this branch the elements form one contiguous run of RowCount * ColumnCount
                // values, so a single clear covers all of them.
                Array.Clear(storage.Values, storage.Offset, RowCount * ColumnCount);
            }
            else if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // A padded column-major array is cleared one column at a time, so the gap between
                // columns is left alone and it may belong to a parent matrix.
                for (int column = 0; column < ColumnCount; column++)
                {
                    Array.Clear(storage.Values, storage.Offset + storage.LeadingDimension * column,
                        RowCount);
                }
            }
            else
            {
                // A padded row-major array is cleared one row of ColumnCount values at a time,
                // each row starting ld apart.
                for (int row = 0; row < RowCount; row++)
                {
                    Array.Clear(storage.Values, storage.Offset + storage.LeadingDimension * row,
                        ColumnCount);
                }
            }
        }
        #endregion
        #endregion

        #region Row and column manipulation

        #region SwapRows method

        /// <summary>
        /// Swaps two rows in-place.
        /// </summary>
        /// <param name="row1">The (zero-based) index of the first row to swap.</param>
        /// <param name="row2">The (zero-based) index of the second row to swap.</param>
        /// <returns>The current matrix, with rows swapped as specified.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>
        /// <para>
        /// <paramref name="row1" /> is less than zero, or not less than the
        /// number of rows in the current matrix.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// <paramref name="row2" /> is less than zero, or not less than the
        /// number of rows in the current matrix.
        /// </para>
        /// </para>
        /// </exception>
        public override Matrix SwapRows(int row1, int row2)
        {
            if (row1 < 0 || row1 >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row1");
            }
            if (row2 < 0 || row2 >= RowCount)
            {
                throw new ArgumentOutOfRangeException("row2");
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // In column-major storage a matrix row is a strided line through the array. In
                // row-major storage it is a stored line, reached through Column on the transposed
                // array.
                CoreImplementations.LinearAlgebra.Swap(ColumnCount, storage.Row(row1), storage.Row(row2));
            }
            else
            {
                CoreImplementations.LinearAlgebra.Swap(ColumnCount, storage.Column(row1), storage.Column(row2));
            }

            return this;
        }
        #endregion

        #region SwapColumns method

        /// <summary>
        /// Swaps two columns in-place.
        /// </summary>
        /// <param name="column1">The (zero-based) index of the first column to swap.</param>
        /// <param name="column2">The (zero-based) index of the second column to swap.</param>
        /// <returns>The current matrix, with columns swapped as specified.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>
        /// <para>
        /// <paramref name="column1" /> is less than zero, or not less than the
        /// number of columns in the current matrix.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// <paramref name="column2" /> is less than zero, or not less than the
        /// number of columns in the current matrix.
        /// </para>
        /// </para>
        /// </exception>
        public override Matrix SwapColumns(int column1, int column2)
        {
            if (column1 < 0 || column1 >= this.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column1");
            }
            if (column2 < 0 || column2 >= this.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("column2");
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // A matrix column is contiguous in column-major storage. In row-major storage it
                // is reached through Row on the transposed array.
                CoreImplementations.LinearAlgebra.Swap(RowCount, storage.Column(column1), storage.Column(column2));
            }
            else
            {
                CoreImplementations.LinearAlgebra.Swap(RowCount, storage.Row(column1), storage.Row(column2));
            }

            return this;
        }
        #endregion

        #region GetDiagonal method

        /// <summary>
        /// Gets an enumerable collection of the diagonal elements.
        /// </summary>
        /// <param name="index">
        /// The index of the diagonal.
        /// </param>
        /// <param name="intent">
        /// An <see cref="Intent" /> value indicating how the caller intends
        /// to use the resulting vector. Specify <see cref="Intent.Copy" />
        /// here if you intend to store independent results, or <see
        /// cref="Intent.ReadWrite" /> if you intend to change the matrix through
        /// the result. Additionally, you can specify <see cref="Intent.Temporary" />
        /// if you will not store a reference to the resulting vector.
        /// </param>
        /// <returns>
        /// An enumerable collection of the diagonal elements in the order determined by
        /// <paramref name="index" />.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Parameter <paramref name="index" /> is less than or equal to minus the number of rows,
        /// or greater than or equal to the number of columns in the matrix.
        /// </exception>
        public override Vector GetDiagonal(int index, Intent intent)
        {
            if (index <= -this.RowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (index >= this.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (this.elementOrder == MatrixElementOrder.RowMajor)
            {
                // For a row-major matrix, the storage read as column-major holds the transpose.
                // Diagonal k of the matrix is therefore diagonal -k of the stored array, and the
                // sign is flipped before any offsets are computed.
                index = -index;     // Diagonals are measured from the bottom
                // in row-major order. That is, the elements
                // immediately below the diagonal of a column-major
                // matrix are on the diagonal of its row-major transpose.
            }

            DenseVector result;
            // Storage is read here as column-major with leading dimension ld. Element (i, j) sits
            // at Offset + i + j*ld, so stepping along a diagonal moves by ld + 1.
            if (index > 0)
            {
                // A superdiagonal k starts at column k, at offset k*ld. For example, in a 3x4
                // matrix with ld 3 and k 1, the elements are at 3, 7 and 11, and the count is
                // min(3, 4-1) = 3.
                result = Vector.Create(
                    Math.Min(this.RowCount, this.ColumnCount - index),
                    storage.Values,
                    storage.Offset + index * storage.LeadingDimension,
                    storage.LeadingDimension + 1);
            }
            else
            {
                // A subdiagonal -k starts at row k, at offset k. For example, in a 4x3 matrix with
                // k 1, the count is min(4-1, 3) = 3.
                result = Vector.Create(
                       Math.Min((this.elementOrder == MatrixElementOrder.ColumnMajor ? this.RowCount : this.ColumnCount) + index,
                           this.elementOrder == MatrixElementOrder.ColumnMajor ? this.ColumnCount : this.RowCount),
                    storage.Values,
                    storage.Offset - index,
                    storage.LeadingDimension + 1);
            }

            // Without Copy, the returned vector shares the matrix storage, and writes through it
            // change the matrix.
            if (intent == Intent.Copy)
            {
                result = (DenseVector)result.Clone();
            }

            return result;
        }

        #endregion
        #endregion

        #region Common operations

        #region CloneData method
        /// <summary>
        /// Applies a deep copy transformation to the matrix object.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Some matrices and vectors share their underlying data storage,
        /// for example to provide sub-matrix vectors. This method forces
        /// the object to use an independent copy of the underlying data.
        /// </para>
        /// <para>
        /// The underlying data is copied column by column.
        /// </para>
        /// </remarks>
        public override void CloneData()
        {
            this.CloneData(MatrixElementOrder.ColumnMajor);
        }

        /// <summary>
        /// Applies a deep copy transformation to the matrix object.
        /// </summary>
        /// <param name="elementOrder">
        /// The <see cref="MatrixElementOrder" /> in which the underlying data is stored by
        /// the <see cref="DenseMatrix" />.
        /// </param>
        /// <remarks>
        /// Some matrices and vectors share their underlying data storage,
        /// for example to provide submatrix vectors. This method forces
        /// the object to use an independent copy of the underlying data.
        /// </remarks>
        public void CloneData(MatrixElementOrder elementOrder)
        {
            // The packed copy has no padding and starts at offset 0. This breaks any sharing with
            // views of the old array.
            var sourceStorage = new double[ColumnCount * RowCount];

            int newLeadingDimension;

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                int count = 0;
                foreach (DenseVector column in this.Columns)
                {
                    for (int row = 0; row < RowCount; row++)
                    {
                        sourceStorage[count++] = column[row];
                    }
                }
                this.elementOrder = MatrixElementOrder.ColumnMajor;
                newLeadingDimension = RowCount;
            }
            else
            {
                int count = 0;
                foreach (DenseVector row in this.Rows)
                {
                    for (int column = 0; column < ColumnCount; column++)
                    {
                        sourceStorage[count++] = row[column];
                    }
                }
                this.elementOrder = MatrixElementOrder.RowMajor;
                newLeadingDimension = ColumnCount;
            }

            // The leading dimension of the packed copy equals the length of one stored line.
            this.storage = new Extreme.Collections.Array2D<double>(sourceStorage, 0, newLeadingDimension);
        }

        #endregion

        #region ToArray method

        /// <summary>
        /// Copies the matrix entries to a one-dimensional array.
        /// </summary>
        /// <param name="elementOrder">The <see cref="MatrixElementOrder" /> used to 
        /// order the elements of the matrix in memory.</param>
        /// <returns>
        /// An array with the matrix components.
        /// </returns>
        public override double[] ToArray(MatrixElementOrder elementOrder)
        {
            var result = elementOrder == MatrixElementOrder.ColumnMajor ?
                new Extreme.Collections.Array2D<double>(RowCount, ColumnCount)
                : new Extreme.Collections.Array2D<double>(ColumnCount, RowCount);

            if (elementOrder == this.elementOrder)
            {
                int lineLength = this.elementOrder == MatrixElementOrder.ColumnMajor ? RowCount : ColumnCount;
                int lineCount = this.elementOrder == MatrixElementOrder.ColumnMajor ? ColumnCount : RowCount;

                // A line length equal to the leading dimension means the data has no padding, so
                // one bulk copy covers every element.
                if (storage.LeadingDimension == lineLength)
                {
                    Array.Copy(storage.Values, storage.Offset, result.Values, 0, result.Values.Length);
                }
                else
                {
                    int outputOffset = storage.Offset;
                    int sourceOffset = 0;

                    for (int c = 0; c < lineCount; c++)
                    {
                        // With padding, each stored line is copied separately and the gaps are
                        // skipped.
                        Array.Copy(storage.Values, outputOffset, result.Values, sourceOffset, lineLength);
                        sourceOffset += lineLength;
                        outputOffset += storage.LeadingDimension;
                    }
                }
            }
            else if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                for (int column = 0; column < RowCount; column++)
                {
                    CoreImplementations.LinearAlgebra.Copy(
                        ColumnCount, this.storage.Column(column), result.Row(column));
                }
            }
            else
            {
                for (int row = 0; row < ColumnCount; row++)
                {
                    CoreImplementations.LinearAlgebra.Copy(
                        RowCount, this.storage.Column(row), result.Row(row));
                }
            }

            return result.Values;
        }
        #endregion
        #endregion

        #region Enumerations

        #region ColumnwiseComponents property
        /// <summary>
        /// Gets an enumerator for the components of the matrix, ordered column-by-column.
        /// </summary>
        /// <remarks>
        /// It is very important to consume the enumeration <b>before</b> changing the
        /// matrix.
        /// </remarks>
        public override IEnumerable<double> ColumnwiseComponents
        {
            get
            {
                // The iterator body runs lazily. The array and offsets are read on the first
                // MoveNext, and storage replaced after that point is not seen.
                double[] values = storage.Values;

                if (elementOrder == MatrixElementOrder.ColumnMajor)
                {
                    int columnOffset = storage.Offset;

                    for (int j = 0; j < this.ColumnCount; j++)
                    {
                        // Column-major columns are contiguous: RowCount values starting at
                        // columnOffset, followed by a jump of ld to the next column.
                        int tooFar = columnOffset + this.RowCount;
                        for (int i = columnOffset; i < tooFar; i++)
                        {
                            yield return values[i];
                        }

                        columnOffset += storage.LeadingDimension;
                    }
                }
                else
                {
                    int columnStart = storage.Offset;
                    int leadingDimension = storage.LeadingDimension;
                    for (int j = 0; j < this.ColumnCount; j++)
                    {
                        // In row-major storage a column is strided. Each step down moves by ld,
                        // and the next column starts one element further on.
                        int index = columnStart;
                        for (int i = 0; i < this.RowCount; i++)
                        {
                            yield return values[index];
                            index += leadingDimension;
                        }
                        columnStart++;
                    }
                }
            }
        }
        #endregion

        #region RowwiseComponents method

        /// <summary>
        /// Gets an enumerator for the components of the matrix, ordered row-by-row.
        /// </summary>
        /// <remarks>
        /// It is very important to consume the enumeration <b>before</b> changing the
        /// matrix.
        /// </remarks>
        public override IEnumerable<double> RowwiseComponents
        {
            get
            {
                double[] values = this.storage.Values;

                if (this.elementOrder == MatrixElementOrder.RowMajor)
                {
                    int rowOffset = storage.Offset;
                    for (int i = 0; i < this.RowCount; i++)
                    {
                        int tooFar = rowOffset + this.ColumnCount;
                        for (int j = rowOffset; j < tooFar; j++)
                        {
                            yield return values[j];
                        }
                        rowOffset += storage.LeadingDimension;
                    }
                }
                else
                {
                    // In column-major storage a row is strided by ld. Consecutive rows start one
                    // element apart.
                    int rowStart = storage.Offset;
                    int leadingDimension = storage.LeadingDimension;
                    for (int i = 0; i < this.RowCount; i++)
                    {
                        int index = rowStart;
                        for (int j = 0; j < this.ColumnCount; j++)
                        {
                            yield return values[index];
                            index += leadingDimension;
                        }
                        rowStart++;
                    }
                }
            }
        }
        #endregion

        #region GetRowEnumerator method

        /// <summary>
        /// Gets an enumerator for the row vectors in the matrix.
        /// </summary>
        /// <param name="rowStart">The start index of the first row to enumerate.</param>
        /// <param name="rowEnd">The end index of the last row to enumerate, plus one.</param>
        /// <returns>
        /// An enumerator for the rows in the selected rows in the matrix.
        /// </returns>
        /// <remarks>
        /// <para>
        /// If a client needs to keep a reference to a row vector while iterating
        /// over a matrix, it should create copies of them inside the enumeration,
        /// as the enumerator returns the same instance all the time.
        /// </para>
        /// <para>
        /// The resulting vector references and the original matrix share
        /// underlying data storage.
        /// </para>
        /// </remarks>
        internal IEnumerator<Vector> EnumerateRows(int rowStart, int rowEnd)
        {
            // An empty range yields nothing. Without this check GetRow would be called on
            // rowStart, which may equal RowCount and be out of range.
            if (rowStart == rowEnd)
            {
                yield break;
            }

            int stride;

            // Moving to the next row means advancing one element in column-major storage, or a
            // whole leading dimension in row-major storage.
            if (this.ElementOrder == MatrixElementOrder.ColumnMajor)
            {
                stride = 1;
            }
            else
            {
                stride = this.storage.LeadingDimension;
            }

            // One vector object is created and then re-pointed for each row. Callers that keep a
            // reference see it move to later rows as the enumeration goes on.
            DenseVector vector = (DenseVector)this.GetRow(rowStart, 0, this.ColumnCount - 1, 1);
            yield return vector;

            for (int i = rowStart + 1; i < rowEnd; i++)
            {
                // Only the storage view moves. Length and stride stay those of the first row,
                // which is correct because every row has ColumnCount elements.
                vector.Storage = vector.Storage.Increment(stride);
                yield return vector;
            }
        }
        #endregion

        #region GetColumnEnumerator method

        /// <summary>
        /// Gets an enumerator for the column vectors in the matrix.
        /// </summary>
        /// <param name="columnStart">The start index of the first column to enumerate.</param>
        /// <param name="columnEnd">The end index of the last column to enumerate, plus one.</param>
        /// <returns>An enumerator for the columns in the matrix.</returns>
        /// <remarks>
        /// <para>
        /// If a client needs to keep a reference to a column vector while iterating
        /// over a matrix, it should create copies of them inside the enumeration,
        /// as the enumerator returns the same instance all the time.
        /// </para>
        /// <para>
        /// The resulting vector references and the original matrix share data.
        /// </para>
        /// </remarks>
        internal IEnumerator<Vector> EnumerateColumns(int columnStart, int columnEnd)
        {
            if (columnStart == columnEnd)
            {
                yield break;
            }

            int stride;

            // This mirrors EnumerateRows. Adjacent columns are 1 apart in row-major storage and ld
            // apart in column-major storage.
            if (this.ElementOrder == MatrixElementOrder.RowMajor)
            {
                stride = 1;
            }
            else
            {
                stride = this.storage.LeadingDimension;
            }

            DenseVector vector = (DenseVector)this.GetColumn(columnStart, 0, this.RowCount - 1, 1);
            yield return vector;

            for (int i = columnStart + 1; i < columnEnd; i++)
            {
                vector.Storage = vector.Storage.Increment(stride);
                yield return vector;
            }
        }
        #endregion

        #region GetRowEnumerator method

        /// <summary>
        /// Gets an enumerator for the row vectors in the matrix.
        /// </summary>
        /// <param name="intent">
        /// An <see cref="Intent" /> value indicating the caller's intention with
        /// respect to results that are values. Specify <see cref="Intent.ReadWrite" />
        /// here if you intend to alter the members of the vectors of the enumeration.
        /// Additionally, you can specify <see cref="Intent.Temporary" />
        /// if you will not store a reference to the enumerated item.
        /// </param>
        /// <returns>
        /// An enumerator for the row vectors.
        /// </returns>
        /// <remarks>
        /// If a client needs to keep a reference to a row vector while iterating
        /// over a matrix, it should create copies of them inside the enumeration,
        /// as the enumerator returns the same instance all the time.
        /// </remarks>
        [Obsolete("Use Rows.GetEnumerator() instead.")]
        public override IEnumerator<Vector> GetRowEnumerator(Intent intent)
        {
            return this.EnumerateRows(0, this.RowCount);
        }
        #endregion

        #region GetColumnEnumerator method
        /// <summary>
        /// Gets an enumerator for the column vectors in the matrix.
        /// </summary>
        /// <param name="intent">
        /// An <see cref="Intent" /> value indicating the caller's intention with
        /// respect to results that are values. Specify <see cref="Intent.ReadWrite" />
        /// here if you intend to alter the members of the vectors of the enumeration.
        /// Additionally, you can specify <see cref="Intent.Temporary" />
        /// if you will not store a reference to the enumerated item.
        /// </param>
        /// <returns>
        /// An enumerator for the columns.
        /// </returns>
        /// <remarks>
        /// <para>
        /// If a client needs to keep a reference to a column vector while iterating
        /// over a matrix, it should create copies of them inside the enumeration,
        /// as the enumerator returns the same instance all the time.
        /// </para>
        /// <para>
        /// The safest way to modify matrices over
        /// enumeration is to create copies of the column vectors you are interested in.
        /// The resulting vector references and the original matrix will share data.
        /// </para>
        /// </remarks>
        [Obsolete("Use Columns.GetEnumerator() instead.")]
        public override IEnumerator<Vector> GetColumnEnumerator(Intent intent)
        {
            return this.EnumerateColumns(0, this.ColumnCount);
        }
        #endregion

        #region GetParallelRowEnumerator method

        /// <summary>
        /// Gets a partitioner for the row vectors in the matrix.
        /// </summary>
        /// <returns>
        /// A partitioner for the row vectors.
        /// </returns>
        [Obsolete("Use Rows.AsParallel instead.")]
        public override System.Collections.Concurrent.Partitioner<Vector> GetParallelRowEnumerator()
        {
            return new Extracted(this, MatrixElementOrder.RowMajor);
        }

        private class Extracted : Partitioner<Vector>
        {
            private DenseMatrix denseMatrix;
            private MatrixElementOrder rowColumnOrder;

            public Extracted(DenseMatrix denseMatrix, MatrixElementOrder rowColumnOrder)
            {
                this.denseMatrix = denseMatrix;
                this.rowColumnOrder = rowColumnOrder;
            }

            public override IList<IEnumerator<Vector>> GetPartitions(int partitionCount)
            {
                if (rowColumnOrder == MatrixElementOrder.ColumnMajor)
                {
                    return this.GetPartitionsColumnMajor(partitionCount);
                }
                else
                {
                    return this.GetPartitionsRowMajor(partitionCount);
                }
            }

            IList<IEnumerator<Vector>> GetPartitionsRowMajor(int partitionCount)
            {
                IList<IEnumerator<Vector>> result = new IEnumerator<Vector>[partitionCount];

                // The width is rounded up so that every row lands in some partition. For example,
                // 10 rows in 4 partitions gives a width of 3 and ranges [0,3), [3,6), [6,9),
                // [9,10).
                int width = (this.denseMatrix.RowCount + partitionCount - 1) / partitionCount;

                int j = 0;

                for (int i = 0; i < partitionCount; i++)
                {
                    // With more partitions than rows, the boundary stays at RowCount. The trailing
                    // partitions become empty ranges, which EnumerateRows ends at once.
                    int boundary = Math.Min(this.denseMatrix.RowCount, j + width);

                    // Each partition is a separate enumerator over a disjoint range. The
                    // partitions share matrix storage but each has its own vector instance.
                    result[i] = this.denseMatrix.EnumerateRows(j, boundary);

                    j = boundary;
                }

                return result;
            }

            IList<IEnumerator<Vector>> GetPartitionsColumnMajor(int partitionCount)
            {
                IList<IEnumerator<Vector>> result = new IEnumerator<Vector>[partitionCount];

                // This uses the same rounded-up split as the row version, applied to columns.
                int width = (this.denseMatrix.ColumnCount + partitionCount - 1) / partitionCount;

                int j = 0;

                for (int i = 0; i < partitionCount; i++)
                {
                    int boundary = Math.Min(this.denseMatrix.ColumnCount, j + width);

                    result[i] = this.denseMatrix.EnumerateColumns(j, boundary);

                    j = boundary;
                }

                return result;
            }
        }
        #endregion

        #region GetParallelColumnEnumerator method

        /// <summary>
        /// Gets a partitioner for the column vectors in the matrix.
        /// </summary>
        /// <returns>
        /// A partitioner for the columns.
        /// </returns>
        [Obsolete("Use Columns.AsParallel instead.")]
        public override Partitioner<Vector> GetParallelColumnEnumerator()
        {
            return new Extracted(this, MatrixElementOrder.ColumnMajor);
        }
        #endregion
        #endregion

        #region Subsetting

        #region GetRow method

        /// <summary>
        /// Gets the specified row as a vector.
        /// </summary>
        /// <param name="row">
        /// The zero-based index of the row to extract.
        /// </param>
        /// <param name="startColumn">
        /// The (zero-based) index of the first column to include.
        /// </param>
        /// <param name="endColumn">
        /// The (zero-based) index of the last column to include.
        /// </param>
        /// <param name="columnStride">
        /// The stride with which to select elements in the row (1 for consecutive elements).
        /// </param>
        /// <param name="intent">
        /// An <see cref="Intent" /> value indicating how the caller intends
        /// to use the resulting vector. Specify <see cref="Intent.Copy" />
        /// here if you intend to store independent results, or <see
        /// cref="Intent.ReadWrite" /> if you intend to change the matrix through
        /// the result. Additionally, you can specify <see cref="Intent.Temporary" />
        /// if you will not store a reference to the resulting vector.
        /// </param>
        /// <returns>
        /// A vector representing the specified row (or columns thereof).
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>
        /// Parameter <paramref name="row" /> is less than zero,
        /// or greater than or equal to the number of rows in the matrix.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// Parameter <paramref name="startColumn" /> or <paramref name="endColumn" />
        /// is less than zero, or greater than or equal to the number of columns in the
        /// matrix.
        /// </para>
        /// </exception>
        public override Vector GetRow(int row, int startColumn, int endColumn, int columnStride, Intent intent)
        {
            if (row < 0 || row >= rowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (startColumn < 0 || startColumn >= columnCount)
            {
                // A start one past the last column is accepted and returns an empty vector, so
                // loops that reach the end do not throw.
                if (startColumn == columnCount)
                {
                    return Vector.Create(0);
                }
                throw new ArgumentOutOfRangeException("startColumn");
            }
            if (endColumn < 0 || endColumn >= columnCount)
            {
                throw new ArgumentOutOfRangeException("endColumn");
            }

            int size;
            if (columnStride == 1)
            {
                // With stride 1 the count is inclusive: columns 2..5 give 4 elements.
                size = 1 + (endColumn - startColumn);
            }
            else
            {
                // A stride above 1 takes every k-th column and drops any partial step. For
                // example, 0..9 with stride 3 gives 0, 3, 6 and 9, so 4 elements.
                size = 1 + (endColumn - startColumn) / columnStride;
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // In column-major storage, adjacent columns of one row are ld apart, so the vector
                // stride is ld times the column stride.
                return Vector.Create(size, storage.Values, storage.Offset + row + storage.LeadingDimension * startColumn, storage.LeadingDimension * columnStride);
            }
            else
            {
                return Vector.Create(size, storage.Values, storage.Offset + storage.LeadingDimension * row + startColumn, columnStride);
            }
        }
        #endregion

        #region GetColumn

        /// <summary>
        /// Gets the specified column as a vector.
        /// </summary>
        /// <param name="column">
        /// The zero-based index of the column to extract.
        /// </param>
        /// <param name="startRow">
        /// The (zero-based) index of the first row to include.
        /// </param>
        /// <param name="endRow">
        /// The (zero-based) index of the last row to include.
        /// </param>
        /// <param name="rowStride">
        /// The stride with which to select elements in the column (1 for consecutive elements).
        /// </param>
        /// <param name="intent">
        /// An <see cref="Intent" /> value indicating how the caller intends
        /// to use the resulting vector. Specify <see cref="Intent.Copy" />
        /// here if you intend to store independent results, or <see
        /// cref="Intent.ReadWrite" /> if you intend to change the vector through
        /// the result. Additionally, you can specify <see cref="Intent.Temporary" />
        /// if you will not store a reference to the resulting vector.
        /// </param>
        /// <returns>
        /// A vector representing the specified column (or rows thereof).
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>
        /// Parameter <paramref name="column" /> is less than zero,
        /// or greater than or equal to the number of columns in the matrix.
        /// </para>
        /// <para>
        /// -Or- Paramater <paramref name="startRow" /> or <paramref name="endRow" />
        /// is less than zero, or greater than or equal to the number of rows in the matrix.
        /// </para>
        /// </exception>
        public override Vector GetColumn(int column, int startRow, int endRow, int rowStride, Intent intent)
        {
            if (column < 0 || column >= columnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if (startRow < 0 || startRow >= rowCount)
            {
                throw new ArgumentOutOfRangeException("startRow");
            }
            if (endRow < 0 || endRow >= rowCount)
            {
                throw new ArgumentOutOfRangeException("endRow");
            }

            int size;
            if (rowStride == 1)
            {
                size = 1 + (endRow - startRow);
            }
            else
            {
                size = 1 + (endRow - startRow) / rowStride;
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // In column-major storage a column is contiguous, so the row stride is used
                // directly.
                return Vector.Create(size, storage.Values, storage.Offset + startRow + storage.LeadingDimension * column, rowStride);
            }
            else
            {
                // In row-major storage adjacent rows are ld apart, so the vector stride is ld
                // times the row stride.
                return Vector.Create(size, storage.Values, storage.Offset + storage.LeadingDimension * startRow + column, storage.LeadingDimension * rowStride);
            }
        }
        #endregion

        #region GetSubmatrix method

        /// <summary>
        /// Gets a submatrix.
        /// </summary>
        /// <param name="startRow">The index of the first row of the submatrix.</param>
        /// <param name="endRow">The index of the last row of the submatrix.</param>
        /// <param name="rowStride">The vertical step size (stride) in the parent matrix.</param>
        /// <param name="startColumn">The index of the first column of the submatrix.</param>
        /// <param name="endColumn">The column of the last row of the submatrix.</param>
        /// <param name="columnStride">The horizontal step size (stride) in the parent matrix.</param>
        /// <param name="transposeOperation">A <see cref="TransposeOperation" /> value indicating whether the operation
        /// should be performed on the matrix as stored, its conjugate, its transpose, or the
        /// inverse of its transpose.</param>
        /// <returns>
        /// A matrix that shares storage with the current matrix.
        /// </returns>
        /// <remarks>
        /// <para>
        /// Changes made to the submatrix may update the underlying data store
        /// of the parent. The submatrix object will not reflect
        /// changes that are made subsequent to its creation.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para>
        /// Parameter <paramref name="startRow" /> is less than zero or greater than or equal to the number of rows in the matrix.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// Parameter <paramref name="endRow" /> is less than zero or greater than or equal to the number
        /// of rows in the matrix.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// Parameter <paramref name="startColumn" /> is less than zero or greater than or equal to the number
        /// of columns in the matrix.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// Parameter <paramref name="endColumn" /> is less than zero or greater than or equal to
        /// the number of columns in the matrix.
        /// </para>
        /// </exception>
        public override Matrix GetSubmatrix(int startRow, int endRow, int rowStride, int startColumn, int endColumn, int columnStride, TransposeOperation transposeOperation)
        {
            if (startRow < 0 || startRow >= rowCount)
            {
                throw new ArgumentOutOfRangeException("startRow");
            }
            if (endRow < 0 || endRow >= rowCount)
            {
                throw new ArgumentOutOfRangeException("endRow");
            }
            if (startColumn < 0 || startColumn >= columnCount)
            {
                throw new ArgumentOutOfRangeException("startColumn");
            }
            if (endColumn < 0 || endColumn >= columnCount)
            {
                throw new ArgumentOutOfRangeException("endColumn");
            }

            // A view only works when the stride along the stored line is 1. Otherwise the base
            // class builds the submatrix in its own way.
            if (elementOrder == MatrixElementOrder.ColumnMajor && rowStride != 1
                || elementOrder == MatrixElementOrder.RowMajor && columnStride != 1)
            {
                return base.GetSubmatrix(startRow, endRow, rowStride, startColumn, endColumn, columnStride, transposeOperation);
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // The view's leading dimension becomes ld times columnStride, so that skipping
                // columns still fits the single-stride layout.
                return Matrix.Create(
                    1 + (endRow - startRow),
                    1 + (endColumn - startColumn) / columnStride,
                    storage.Values,
                    storage.Offset + startRow + storage.LeadingDimension * startColumn,
                    storage.LeadingDimension * columnStride,
                    this.elementOrder);
            }
            else
            {
                return Matrix.Create(
                    1 + (endRow - startRow) / rowStride,
                    1 + (endColumn - startColumn),
                    storage.Values,
                    storage.Offset + startRow * storage.LeadingDimension + startColumn,
                    storage.LeadingDimension * rowStride,
                    this.elementOrder);
            }
        }

        #endregion

        #region Transpose method

        /// <overloads>
        /// Gets the transpose of a matrix.
        /// </overloads>
        /// <summary>
        /// Gets the transposed matrix.
        /// </summary>
        /// <returns>
        /// The transpose of the regular matrix.
        /// </returns>
        public override Matrix Transpose()
        {
            // The transpose shares storage and only flips the order flag, so nothing is copied.
            // Writes to it change this matrix.
            return Matrix.Create(
                this.columnCount, this.rowCount, this.storage,
                this.elementOrder == MatrixElementOrder.ColumnMajor ?
                MatrixElementOrder.RowMajor : MatrixElementOrder.ColumnMajor);
        }

        #endregion

        #region Sort method

        /// <summary>
        /// Sorts the rows of the matrix by the values in the specified column.
        /// </summary>
        /// <param name="column">The (zero-based) index of the column to use for sorting.</param>
        /// <exception cref="NotSupportedException">
        /// The matrix is row-major.
        /// </exception>
        public void Sort(int column)
        {
            if (elementOrder != MatrixElementOrder.ColumnMajor)
            {
                throw new NotSupportedException(
                    "Sorting is only supported on matrices stored in column major order.");
            }

            // Sorting follows a permutation: indices[k] ends up holding the original row of the
            // row that belongs at position k. Slot 0 is already 0 from array initialization, so
            // the loop starts at 1.
            var indices = new int[RowCount];
            for (var i = 1; i < indices.Length; i++)
            {
                indices[i] = i;
            }

            // ArrayHelper.Sort sorts the first RowCount values of the storage array, which is
            // column 0. The key column is swapped into column 0 so it is the one sorted, and the
            // indices array is permuted alongside it.
            if (column > 0)
            {
                CoreImplementations.LinearAlgebra.Swap(RowCount, storage.Column(0), storage.Column(column));
            }

            // This sorts the key column in place, so column 0 is already in final order. Only
            // columns 1 and up still need the row permutation applied.
            ArrayHelper.Sort(storage.Values, indices, 0, RowCount);

            // The permutation is applied in place by following cycles. Each visited position is
            // marked -1 so later iterations skip it. For example, with indices {2,0,1}, position 0
            // pulls from row 2, row 2 pulls from 1, and 1 pulls from 0, which closes the cycle.
            for (int newIndex = 0; newIndex < this.RowCount; newIndex++)
            {
                var oldIndex = indices[newIndex];

                if (oldIndex >= 0)
                {
                    var storedIndex = oldIndex;

                    var nextSortedIndex = indices[oldIndex];

                    while (oldIndex != nextSortedIndex)
                    {
                        indices[storedIndex] = -1;

                        // RowFrom(…, 1) starts at column 1, so column 0, which is already sorted,
                        // is not swapped a second time. That is why the length is ColumnCount - 1.
                        CoreImplementations.LinearAlgebra.Swap(ColumnCount - 1,
                            storage.RowFrom(storedIndex, 1),
                            storage.RowFrom(nextSortedIndex, 1));

                        storedIndex = nextSortedIndex;

                        nextSortedIndex = indices[storedIndex];
                    }

                    // The last position in the cycle is marked done as well, so a later newIndex
                    // that lands on it skips it.
                    indices[storedIndex] = -1;
                }
            }

            // The same swap as before runs again and moves the sorted key column back to its own
            // index. The other columns travel with it.
            if (column > 0)
            {
                CoreImplementations.LinearAlgebra.Swap(RowCount, storage.Column(0), storage.Column(column));
            }
        }

        #endregion
        #endregion

        #region Statistical analysis

        #region NormInternal method
        /// <summary>
        /// Computes the norm of the current instance.
        /// </summary>
        /// <param name="norm">
        /// The norm type to compute.
        /// </param>
        /// <returns>
        /// The norm of the indicated type.
        /// </returns>
        protected override double NormInternal(MatrixNorm norm)
        {
            int leadingDimension;
            int nonLeadingDimension;

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                leadingDimension = rowCount;
                nonLeadingDimension = columnCount;
            }
            else
            {
                leadingDimension = columnCount;
                nonLeadingDimension = rowCount;

                // A row-major array is the transpose of the matrix. The one norm of a transpose is
                // the infinity norm of the original and vice versa, so these two are exchanged.
                // The Frobenius and other norms do not change under transposition.
                if (norm == MatrixNorm.OneNorm)
                {
                    norm = MatrixNorm.InfinityNorm;
                }
                else if (norm == MatrixNorm.InfinityNorm)
                {
                    norm = MatrixNorm.OneNorm;
                }
            }

            // leadingDimension is the length of one stored line: rows for column-major, columns
            // for row-major.
            return CoreImplementations.LinearAlgebra.FullMatrixNorm(norm, leadingDimension, nonLeadingDimension, storage);
        }
        #endregion
        #endregion

        #region Multiplication

        #region Add method

        /// <overloads>
        /// Adds another matrix to this <see cref="DenseMatrix" />.
        /// </overloads>
        /// <summary>
        /// Adds another matrix to this <see cref="DenseMatrix" />.
        /// </summary>
        /// <param name="matrix">The matrix to add.</param>
        /// <returns>
        /// The result of the matrix addition.
        /// </returns>
        /// <remarks>
        /// This is an in-place operation, compared to the partner method <see cref="Add(DenseMatrix, DenseMatrix)" />.
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        /// Parameter <paramref name="matrix" /> cannot be <c>null</c>.
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// The <paramref name="matrix" /> is not of the correct size (needs to be
        /// <see cref="DimensionType.Row" /> ( <paramref name="matrix" />) == <see cref="DimensionType.Row" />
        ///  ( <see cref="DenseMatrix" /> ) and <see cref="DimensionType.Column" /> ( <paramref name="matrix" />) ==
        /// <see cref="DimensionType.Column" /> ( <see cref="DenseMatrix" /> )
        /// </exception>
        public DenseMatrix Add(Matrix matrix)
        {
            return this.Add(1, matrix);
        }

        /// <summary>
        /// Adds another matrix to this <see cref="DenseMatrix" />.
        /// </summary>
        /// <param name="factor">A factor to multiply the <paramref name="matrix" /> with before adding it to the current <see cref="DenseMatrix" />.</param>
        /// <param name="matrix">The matrix to add.</param>
        /// <returns>
        /// The result of the matrix addition.
        /// </returns>
        /// <remarks>
        /// This is an in-place operation, compared to the partner method <see cref="Add(DenseMatrix, double, DenseMatrix, DenseMatrix)" />.
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        /// Parameter <paramref name="matrix" /> cannot be <c>null</c>.
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// The <paramref name="matrix" /> is not of the correct size (needs to be
        /// <see cref="DimensionType.Row" /> ( <paramref name="matrix" />) ==
        /// <see cref="DimensionType.Row" />( <see cref="DenseMatrix" /> ) and
        /// <see cref="DimensionType.Column" /> ( <paramref name="matrix" />) ==
        /// <see cref="DimensionType.Column" /> ( <see cref="DenseMatrix" /> )
        /// </exception>
        public DenseMatrix Add(double factor, Matrix matrix)
        {
            if (ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }
            // Both dimensions must match exactly, because the columns are added pairwise.
            if (matrix.RowCount != this.RowCount)
            {
                throw DimensionMismatchException.Row("matrix");
            }
            if (matrix.columnCount != this.columnCount)
            {
                throw DimensionMismatchException.Column("matrix");
            }

            // No change.
            if (factor == 0)
            {
                return this;
            }

            var itCurrent = this.Columns.GetEnumerator();
            var itMatrix = matrix.Columns.GetEnumerator();

            var denseMatrix = matrix as DenseMatrix;

            // Special case: both matrices are dense:
            if (!ReferenceEquals(denseMatrix, null))
            {
                while (itCurrent.MoveNext() && itMatrix.MoveNext())
                {
                    var thisColumn = (DenseVector)itCurrent.Current;
                    var otherColumn = (DenseVector)itMatrix.Current;

                    // This adds factor * otherColumn to thisColumn in place, working through the
                    // column views of this matrix's storage.
                    CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(otherColumn.Length, factor, otherColumn.BlasStorage,
                        thisColumn.BlasStorage);
                }
            }
            else
            {
                while (itCurrent.MoveNext() && itMatrix.MoveNext())
                {
                    var thisColumn = (DenseVector)itCurrent.Current;
                    var otherColumn = (Vector)itMatrix.Current;

                    thisColumn.AddScaledInPlace(factor, otherColumn);
                }
            }

            return this;
        }

        /// <summary>
        /// Adds the product of two matrices to this matrix.
        /// </summary>
        /// <param name="matrix1">The first factor.</param>
        /// <param name="matrix2">The second factor.</param>
        /// <returns>The result of the operation.</returns>
        /// <remarks>
        /// This is an in-place operation, compared to the partner method <see cref="Multiply(DenseMatrix, DenseMatrix, DenseMatrix)" />.
        /// </remarks>
        public DenseMatrix AddProduct(DenseMatrix matrix1, DenseMatrix matrix2)
        {
            return this.AddProduct(1, matrix1, matrix2);
        }

        /// <summary>
        /// Adds the scaled product of two matrices to this matrix.
        /// </summary>
        /// <param name="factor">The scaling factor.</param>
        /// <param name="matrix1">The first factor.</param>
        /// <param name="matrix2">The second factor.</param>
        /// <returns>The result of the operation.</returns>
        /// <remarks>
        /// This is an in-place operation, compared to the partner method <see cref="Multiply(DenseMatrix, DenseMatrix, DenseMatrix)" />.
        /// </remarks>
        public DenseMatrix AddProduct(double factor, DenseMatrix matrix1, DenseMatrix matrix2)
        {
            if (ReferenceEquals(matrix1, null))
            {
                throw new ArgumentNullException("matrix1");
            }
            if (ReferenceEquals(matrix2, null))
            {
                throw new ArgumentNullException("matrix2");
            }

            if (matrix1.RowCount != this.RowCount)
            {
                throw DimensionMismatchException.Row("matrix1");
            }
            if (matrix2.ColumnCount != this.ColumnCount)
            {
                throw DimensionMismatchException.Column("matrix2");
            }

            // The inner dimensions must agree: matrix1 is RowCount x k and matrix2 is k x
            // ColumnCount.
            if (matrix1.ColumnCount != matrix2.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix2",
                    DimensionType.Column, "matrix1");
            }

            // The kernel works in column-major terms. A column-major target takes C += f*A*B
            // directly, with each operand's flag flipped if that operand is row-major.
            if (this.elementOrder == MatrixElementOrder.ColumnMajor)
            {
                var trans1 = (matrix1.elementOrder == MatrixElementOrder.ColumnMajor ?
                    TransposeOperation.None : TransposeOperation.Transpose);
                var trans2 = (matrix2.elementOrder == MatrixElementOrder.ColumnMajor ?
                    TransposeOperation.None : TransposeOperation.Transpose);

                CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(trans1, trans2, RowCount,
                    ColumnCount, matrix1.ColumnCount, factor, matrix1.Storage, matrix2.Storage, 1,
                    this.storage);
            }
            else
            {
                // A row-major target's storage holds C transposed. The product is therefore
                // computed as C^T += f*B^T*A^T: the operands are swapped, the dimensions become
                // ColumnCount by RowCount, and a row-major operand needs no transpose.
                var trans1 = (matrix1.elementOrder == MatrixElementOrder.RowMajor ?
                    TransposeOperation.None : TransposeOperation.Transpose);
                var trans2 = (matrix2.elementOrder == MatrixElementOrder.RowMajor ?
                    TransposeOperation.None : TransposeOperation.Transpose);

                CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(trans2, trans1, ColumnCount,
                    RowCount, matrix1.ColumnCount, factor, matrix2.Storage, matrix1.Storage, 1,
                    this.storage);
            }

            return this;
        }

        /// <summary>
        /// Subtracts the product of two matrices from this matrix.
        /// </summary>
        /// <param name="matrix1">The first factor.</param>
        /// <param name="matrix2">The second factor.</param>
        /// <returns>The result of the operation.</returns>
        /// <remarks>
        /// This is an in-place operation, compared to the partner method <see cref="Multiply(DenseMatrix, DenseMatrix, DenseMatrix)" />.
        /// </remarks>
        public DenseMatrix SubtractProduct(DenseMatrix matrix1, DenseMatrix matrix2)
        {
            return this.AddProduct(-1, matrix1, matrix2);
        }

        /// <summary>
        /// Adds the outer product of a given vector to the current matrix.
        /// </summary>
        /// <param name="vector">The vector to use.</param>
        /// <returns>The result of the operation.</returns>
        public DenseMatrix AddOuterProduct(Vector vector)
        {
            return this.AddOuterProduct(1, vector, vector);
        }

        /// <summary>
        /// Adds the outer product of two given vectors to the current matrix.
        /// </summary>
        /// <param name="factor">A factor by which to scale the contribution from the product.</param>
        /// <param name="vector1">The first vector to use.</param>
        /// <param name="vector2">The second vector to use.</param>
        /// <returns>The result of the operation.</returns>
        public DenseMatrix AddOuterProduct(double factor, Vector vector1, Vector vector2)
        {
            if (ReferenceEquals(vector1, null))
            {
                throw new ArgumentNullException("vector1");
            }
            if (ReferenceEquals(vector2, null))
            {
                throw new ArgumentNullException("vector2");
            }

            if (vector1.Length != this.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "vector1",
                    DimensionType.Row);
            }
            if (vector2.Length != this.ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "vector2",
                    DimensionType.Column);
            }

            // No change.
            if (factor == 0)
            {
                return this;
            }

            var vectorStorage1 = vector1 as IDoubleStorage;
            var vectorStorage2 = vector2 as IDoubleStorage;

            if (vectorStorage1 != null && vectorStorage2 != null)
            {
                int start1 = 0;
                int end1 = vector1.Length;

                var band1 = vector1 as BandVector;

                // For a band vector only [startIndex, endIndex) is nonzero, so the rank update
                // touches only that block of rows or columns.
                if (!ReferenceEquals(band1, null))
                {
                    start1 = band1.startIndex;
                    end1 = band1.endIndex;
                }

                int start2 = 0;
                int end2 = vector2.Length;

                var band2 = vector2 as BandVector;

                if (!ReferenceEquals(band2, null))
                {
                    start2 = band2.startIndex;
                    end2 = band2.endIndex;
                }

                // The update is C += f*x*y^T on the stored array. A row-major array holds C^T, so
                // the vectors and offsets are swapped to apply y*x^T to it.
                if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                {
                    CoreImplementations.LinearAlgebra.RankUpdate(end1 - start1, end2 - start2, factor,
                        ArrayHelper.GetBlasStorage(vectorStorage1),
                        ArrayHelper.GetBlasStorage(vectorStorage2),
                        this.storage.From(start1, start2));
                }
                else
                {
                    CoreImplementations.LinearAlgebra.RankUpdate(end2 - start2, end1 - start1, factor,
                        ArrayHelper.GetBlasStorage(vectorStorage2),
                        ArrayHelper.GetBlasStorage(vectorStorage1),
                        this.storage.From(start2, start1));
                }
                return this;
            }
            else
            {
                int i = 0;
                // The general path works column by column: column j gets vector2[j] * vector1
                // added to it.
                foreach (DenseVector column in this.Columns)
                {
                    Vector ignore = column.AddScaledInPlace(vector2[i++], vector1);
                }
            }

            return this;
        }

        /// <summary>
        /// Adds the scaled outer product of a given vector to the current matrix.
        /// </summary>
        /// <param name="factor">A factor by which to scale the contribution from the product.</param>
        /// <param name="vector">The vector to use.</param>
        /// <returns>The result of the operation.</returns>
        public DenseMatrix AddOuterProduct(double factor, Vector vector)
        {
            if (ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }

            // No change.
            if (factor == 0)
            {
                return this;
            }

            return this.AddOuterProduct(factor, vector, vector);
        }

        #endregion

        #region PreMultiply method

        /// <overloads>
        /// Pre-multiplies with another matrix.
        /// </overloads>
        /// <summary>
        /// Pre-multiplies the current matrix with another matrix.
        /// </summary>
        /// <param name="matrix">The other factor.</param>
        /// <returns>The result of the product.</returns>
        /// <remarks>
        /// <para>
        /// For an in-place post-multiplication, see <see cref="Multiply(Matrix)" />.
        /// </para>
        /// <para>
        /// In this method, <c>this</c> instance is pre-multiplied with the given <paramref name="matrix" />.
        /// </para>
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        /// Argument <paramref name="matrix" /> cannot be <c>null</c>.
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// Argument <paramref name="matrix" /> needs to be so that
        /// <see cref="DimensionType.Column" /> ( <paramref name="matrix" /> ) ==
        /// <see cref="DimensionType.Row" /> ( <see cref="DenseMatrix" /> ) and
        /// <see cref="DimensionType.Row" /> ( <paramref name="matrix" /> ) ==
        /// <see cref="DimensionType.Row" /> ( <see cref="DenseMatrix" /> ) hold.
        /// </exception>
        public DenseMatrix PreMultiply(Matrix matrix)
        {
            if (ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }
            // The product matrix * this must keep this shape, so matrix must be square with
            // RowCount rows.
            if (matrix.columnCount != this.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "matrix",
                    DimensionType.Row);
            }
            if (matrix.RowCount != this.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix",
                    DimensionType.Row);
            }

            // The product is built in a separate vector. Writing into the column while it is still
            // being read as input would corrupt the result.
            var temporary = Vector.Create(this.RowCount);

            foreach (DenseVector column in this.Columns)
            {
                // Beta is 0, so temporary's old contents do not matter and it can be reused for
                // every column.
                var y = matrix.AddProductToVector(1, column, TransposeOperation.None, 0, temporary);
                var ignore = temporary.CopyTo(column);
            }

            return this;
        }

        #endregion

        #region Multiply method

        /// <summary>
        /// Multiplies the current matrix from the right with the specified matrix.
        /// </summary>
        /// <param name="matrix">The matrix to multiply with.</param>
        /// <returns>The result of the matrix multiplication.</returns>
        /// <remarks>
        /// This is an in-place operation, compared to the partner
        /// methods <see cref="Multiply(DenseMatrix, DenseMatrix)" />.
        /// Also, in this method, <c>this</c> instance is <em>post-multiplied</em> with <paramref name="matrix" />.
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix" /> is a <see langword="null" /> reference (<c>Nothing</c> in Visual Basic).
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="matrix" /> is not square.
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// The argument in parameter <paramref name="matrix" /> is not such that
        /// <see cref="DimensionType.Row" /> ( <paramref name="matrix" /> ) ==
        /// <see cref="DimensionType.Column" /> ( <see cref="DenseMatrix" /> ) holds.
        /// </exception>
        public DenseMatrix Multiply(Matrix matrix)
        {
            if (ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }
            // The result keeps this matrix's shape only when the right factor is square.
            if (matrix.columnCount != matrix.RowCount)
            {
                throw ExceptionResources.MatrixNotSquare("matrix");
            }
            if (this.columnCount != matrix.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix",
                    DimensionType.Column);
            }

            var temporary = Vector.Create(this.columnCount);

            // Each row r becomes r * M, computed as M^T * r into temporary and then copied back
            // for the same reason as in PreMultiply.
            foreach (DenseVector row in this.Rows)
            {
                matrix.AddProductToVector(1, row, TransposeOperation.Transpose, 0, temporary);
                var ignore = temporary.CopyTo(row);
            }

            return this;
        }
        #endregion

        #region MultiplyByTranspose method

        /// <summary>
        /// Multiplies the current matrix by its transpose, obtaining a
        /// symmetric matrix.
        /// </summary>
        /// <returns>The result of the product.</returns>
        public SymmetricMatrix MultiplyByTranspose()
        {
            return SymmetricMatrix.FromOuterProduct(this);
        }
        #endregion

        #region AddProductToVector method

        /// <overloads>
        /// Adds the product of a matrix with a vector to another vector.
        /// </overloads>
        /// <summary>
        /// Adds the product of the current matrix and another vector (in-place).
        /// </summary>
        /// <param name="vector">A <see cref="Vector" /> which is to be multiplied
        /// by the matrix. The vector should not
        /// be the same as the <paramref name="resultVector" />.</param>
        /// <param name="alpha">The scaling factor for matrix-vector product.</param>
        /// <param name="resultVector">The resulting vector. 
        /// This instance will be overwritten.</param>
        /// <param name="beta">The scaling factor for the original contents of <paramref name="resultVector" />.</param>
        /// <param name="trans">A <see cref="TransposeOperation" /> value indicating whether the operation
        /// should be performed on the matrix as stored, its conjugate, its transpose, or the
        /// inverse of its transpose.</param>
        /// <returns>
        /// The vector <paramref name="resultVector" />, containing the result.
        /// </returns>
        /// <remarks>
        /// Many algorithms benefit from an in-place treatment of these matrix-vector
        /// operations, which is much more efficient than constructing temporary objects.
        /// </remarks>
        public override DenseVector AddProductToVector(double alpha, Vector vector, TransposeOperation trans, double beta, DenseVector resultVector)
        {
            ExceptionResources.CheckMatrixVectorArguments(this, vector, trans, resultVector);

            // Special implementation for dense x dense arithmetic:
            var denseVector = vector as DenseVector;
            if (!ReferenceEquals(denseVector, null))
            {
                // The request is first turned into what the stored array needs. A column-major
                // array is the matrix itself. A row-major array is its transpose, so None and
                // Transpose trade places. Conjugate is treated as None because the entries are
                // real.
                if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
                {
                    if (elementOrder == MatrixElementOrder.ColumnMajor)
                    {
                        trans = TransposeOperation.None;
                    }
                    else
                    {
                        trans = TransposeOperation.Transpose;
                    }
                }
                else
                {
                    if (elementOrder == MatrixElementOrder.ColumnMajor)
                    {
                        trans = TransposeOperation.Transpose;
                    }
                    else
                    {
                        trans = TransposeOperation.None;
                    }
                }

                if (elementOrder == MatrixElementOrder.ColumnMajor)
                {
                    CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                        trans, rowCount, columnCount, alpha, this.storage, denseVector.Storage, beta, resultVector.Storage);
                }
                else
                {
                    // For a row-major array the stored shape is columnCount by rowCount. The
                    // dimensions are passed swapped to match the storage, not the logical matrix.
                    CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                        trans, columnCount, rowCount, alpha, storage, denseVector.Storage,
                        beta, resultVector.Storage);
                }

                return resultVector;
            }

            // Special implementation for dense x band arithmetic:
            var bandVector = vector as BandVector;
            // A band vector is nonzero only on [startIndex, endIndex). Only that range of the
            // matrix is multiplied, so the zeros outside it are skipped.
            if (!ReferenceEquals(bandVector, null))
            {
                int m = rowCount;
                int n = columnCount;

                Extreme.Collections.Array2D<double> currentStorage;

                if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
                {
                    if (elementOrder == MatrixElementOrder.ColumnMajor)
                    {
                        trans = TransposeOperation.None;
                        // For the untransposed product, the band vector's entries multiply matrix
                        // columns startIndex and up. In column-major storage those are picked by
                        // the second index of From, so the column is given as startIndex here. Keep
                        // the From arguments paired with the storage order.
                        currentStorage = storage.From(0, bandVector.startIndex);
                        // n is narrowed to the band length, so the kernel reads exactly as many
                        // vector entries as the band stores.
                        n = bandVector.endIndex - bandVector.startIndex;
                    }
                    else
                    {
                        trans = TransposeOperation.Transpose;
                        currentStorage = storage.From(0, bandVector.startIndex);
                        // m is narrowed to the band length here. The kernel then reads exactly as
                        // many vector entries as the band stores.
                        m = bandVector.endIndex - bandVector.startIndex;
                    }
                }
                else
                {
                    if (elementOrder == MatrixElementOrder.ColumnMajor)
                    {
                        trans = TransposeOperation.Transpose;
                        currentStorage = storage.From(bandVector.startIndex, 0);
                    }
                    else
                    {
                        trans = TransposeOperation.None;
                        currentStorage = storage.From(0, bandVector.startIndex);
                    }
                    n = bandVector.endIndex - bandVector.startIndex;
                }

                CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(
                    trans, m, n, alpha, currentStorage, bandVector.Storage, beta, resultVector.Storage);

                return resultVector;
            }

            // Other vector types use the general implementation in the base class.
            return base.AddProductToVector(alpha, vector, trans, beta, resultVector);
        }
        #endregion

        #region Multiply method

        /// <exclude />
        public override Matrix Multiply(MatrixOperationSide side, TransposeOperation transposeA, TransposeOperation transposeB, Matrix matrix)
        {
            if (ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }

            var denseMatrix = matrix as DenseMatrix;

            if (ReferenceEquals(denseMatrix, null))
            {
                denseMatrix = matrix.ToDenseMatrix();
            }

            if (!ReferenceEquals(denseMatrix, null))
            {
                var thisMatrix = this;

                // For a right-side product, the argument becomes the left factor. The transpose
                // flags are swapped so that each flag stays with its own matrix.
                if (side == MatrixOperationSide.Right)
                {
                    thisMatrix = denseMatrix;
                    denseMatrix = this;

                    TransposeOperation temp = transposeA;
                    transposeA = transposeB;
                    transposeB = temp;
                }

                // m and n are the row and column counts of the left factor after its transpose is
                // applied. The inner dimension n must match the right factor's dimension on the
                // matching side.
                int m = transposeA == TransposeOperation.None ? thisMatrix.rowCount : thisMatrix.columnCount;

                int n = transposeA == TransposeOperation.None ? thisMatrix.columnCount : thisMatrix.rowCount;

                int k;

                if (transposeB == TransposeOperation.None)
                {
                    if (n != denseMatrix.rowCount)
                    {
                        throw new DimensionMismatchException();
                    }
                    k = denseMatrix.columnCount;
                }
                else
                {
                    if (n != denseMatrix.columnCount)
                    {
                        throw new DimensionMismatchException();
                    }
                    k = denseMatrix.rowCount;
                }

                // A row-major operand's storage, read as column-major, is the transpose of the
                // operand. The transpose flag is flipped so the column-major kernel sees the
                // intended operand.
                if (thisMatrix.elementOrder == MatrixElementOrder.RowMajor)
                {
                    transposeA = transposeA == TransposeOperation.None ? TransposeOperation.Transpose : TransposeOperation.None;
                }

                if (denseMatrix.elementOrder == MatrixElementOrder.RowMajor)
                {
                    transposeB = transposeB == TransposeOperation.None ? TransposeOperation.Transpose : TransposeOperation.None;
                }

                // The result is always a fresh matrix. Beta is 0 below, so its uninitialized
                // contents are never read.
                var result = Matrix.Create(m, k);

                CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(transposeA, transposeB, m, k, n, 1, thisMatrix.Storage, denseMatrix.Storage, 0, result.Storage);

                return result;
            }
            else
            {
                // This path runs only if ToDenseMatrix yields null. The work is then handed to the
                // other matrix with the side and flags mirrored.
                side = side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left;

                return matrix.Multiply(side, transposeB, transposeA, this);
            }
        }

        /// <summary>
        /// Multiplies two dense matrices.
        /// </summary>
        /// <param name="matrix1">The left matrix to multiply.</param>
        /// <param name="matrix2">The right matrix to multiply.</param>
        /// <returns>
        /// A new matrix containing the result of the operation.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// Parameter <paramref name="matrix1" /> is <c>null</c>.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// Parameter <paramref name="matrix2" /> is <c>null</c>.
        /// </para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// The number of columns of <paramref name="matrix1" /> is not equal to
        /// the number of rows of <paramref name="matrix2" />.
        /// </exception>
        public static DenseMatrix Multiply(DenseMatrix matrix1, DenseMatrix matrix2)
        {
            if (ReferenceEquals(matrix1, null))
            {
                throw new ArgumentNullException("matrix1");
            }
            if (ReferenceEquals(matrix2, null))
            {
                throw new ArgumentNullException("matrix2");
            }
            if (matrix1.columnCount != matrix2.RowCount)
            {
                throw new DimensionMismatchException();
            }

            var result = Matrix.Create(matrix1.rowCount, matrix2.ColumnCount);

            return Multiply(matrix1, matrix2, result);
        }

        /// <summary>
        /// Multiplies two dense matrices and stores the result in an existing
        /// dense matrix.
        /// </summary>
        /// <param name="matrix1">The left matrix to multiply.</param>
        /// <param name="matrix2">The right matrix to multiply.</param>
        /// <param name="resultMatrix">The matrix to hold the result. Any existing data in 
        /// this matrix is discarded.</param>
        /// <returns>
        /// The result of the operation. If <paramref name="resultMatrix" /> is given,
        /// it contains the result of the operation, because the method works
        /// in-place.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// Parameter <paramref name="matrix1" /> is <c>null</c>.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// Parameter <paramref name="matrix2" /> is <c>null</c>.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// Parameter <paramref name="resultMatrix" /> is <c>null</c>.
        /// </para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// The types of arguments <paramref name="matrix1" />, <paramref name="matrix2" />,
        /// and <paramref name="resultMatrix" /> are not such that
        /// <see cref="DimensionType.Column" /> ( <paramref name="matrix1" /> ) ==
        /// <see cref="DimensionType.Row" /> ( <paramref name="matrix2" /> ),
        /// <see cref="DimensionType.Row" /> ( <paramref name="matrix1" /> ) ==
        /// <see cref="DimensionType.Row" /> ( <paramref name="resultMatrix" /> ) and
        /// <see cref="DimensionType.Column" /> ( <paramref name="matrix2" /> ) ==
        /// <see cref="DimensionType.Column" /> ( <paramref name="resultMatrix" /> ) all hold.
        /// </exception>
        public static DenseMatrix Multiply(DenseMatrix matrix1, DenseMatrix matrix2, DenseMatrix resultMatrix)
        {
            if (ReferenceEquals(matrix1, null))
            {
                throw new ArgumentNullException("matrix1");
            }
            if (ReferenceEquals(matrix2, null))
            {
                throw new ArgumentNullException("matrix2");
            }
            if (ReferenceEquals(resultMatrix, null))
            {
                throw new ArgumentNullException("resultMatrix");
            }

            if (matrix1.RowCount != resultMatrix.RowCount)
            {
                throw DimensionMismatchException.Row("matrix1", "resultMatrix");
            }
            if (matrix2.ColumnCount != resultMatrix.ColumnCount)
            {
                throw DimensionMismatchException.Column("matrix2", "resultMatrix");
            }
            if (matrix1.columnCount != matrix2.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "matrix2",
                    DimensionType.Row, "matrix1");
            }

            return MultiplyCore(matrix1, matrix2, resultMatrix,
                accumulate: false);
        }

        internal static DenseMatrix MultiplyCore(
            DenseMatrix factor1, DenseMatrix factor2, DenseMatrix target, bool accumulate)
        {
            // Beta 0 overwrites the target, and beta 1 adds to its previous contents. AddProduct
            // relies on the latter.
            double beta = accumulate ? 1 : 0;

            // Each factor's transpose flag depends only on its own storage order. The target is
            // assumed to be column-major here, because its storage is passed as is.
            var transposeA = (factor1.ElementOrder == MatrixElementOrder.ColumnMajor ?
                TransposeOperation.None : TransposeOperation.Transpose);

            var transposeB = (factor2.ElementOrder == MatrixElementOrder.ColumnMajor ?
                TransposeOperation.None : TransposeOperation.Transpose);

            CoreImplementations.LinearAlgebra.MultiplyAndAddInPlace(transposeA, transposeB, target.RowCount,
                target.ColumnCount, factor1.columnCount, 1, factor1.Storage, factor2.Storage, beta, target.Storage);

            return target;
        }
        #endregion
        #endregion

        #region Decompositions

        #region GetLUDecomposition method

        /// <overloads>
        /// Gets the factorization of a matrix into a product of a permutation
        /// matrix, a lower triangular matrix with unit diagonal and an upper
        /// triangular matrix (LU decomposition).
        /// </overloads>
        /// <summary>
        /// Gets the factorization of a matrix into a product of a permutation
        /// matrix, a lower triangular matrix with unit diagonal and an upper
        /// triangular matrix (LU decomposition).
        /// </summary>
        /// <param name="overwriteMatrix">
        /// A <see cref="Boolean" /> value that indicates whether the algorithm can overwrite the current matrix with its
        /// LU factorization. Specify <c>true</c> to save memory or <c>false</c> to have both the original matrix and
        /// the LU factorization in memory after the operation.
        /// </param>
        /// <returns>
        /// A new <see cref="LUDecomposition" /> instance providing access
        /// to the factorization.
        /// </returns>
        public override LUDecomposition GetLUDecomposition(bool overwriteMatrix)
        {
            return new DenseLUDecomposition(this, overwriteMatrix);
        }

        #endregion

        #region GetQRDecomposition method

        /// <overloads>
        /// Gets the factorization of a matrix into a product of an orthogonal 
        /// matrix and an upper triangular matrix (QR decomposition).
        /// </overloads>
        /// <summary>
        /// Gets the factorization of a matrix into a product of an orthogonal 
        /// matrix and an upper triangular matrix (QR decomposition).
        /// </summary>
        /// <param name="overwriteMatrix">
        /// A <see cref="Boolean" /> value that indicates whether the algorithm can overwrite the current matrix with its
        /// QR factorization. Specify <c>true</c> to save memory or <c>false</c> to
        /// have both the original matrix and the QR factorization in memory after the operation.
        /// </param>
        /// <returns>
        /// A new <see cref="QRDecomposition" /> instance that provides access to the factorization.
        /// </returns>
        public override QRDecomposition GetQRDecomposition(bool overwriteMatrix)
        {
            return new DenseQRDecomposition(this, overwriteMatrix);
        }

        #endregion

        #region GetCholeskyDecomposition method

        /// <overloads>
        /// Gets the factorization of a Hermitean, positive-definite 
        /// matrix into a product of a triangular matrix and its Hermitean
        /// conjugate.
        /// </overloads>
        /// <summary>
        /// Gets the factorization of a Hermitean, positive-definite 
        /// matrix into a product of a triangular matrix and its Hermitean
        /// conjugate.
        /// </summary>
        /// <param name="overwriteMatrix">
        /// A <see cref="Boolean" /> value that indicates whether the algorithm can overwrite the current matrix with its
        /// factorization. Specify <c>true</c> to save memory or <c>false</c> to have both the original matrix and 
        /// the factorization in memory after the operation.</param>
        /// <returns>
        /// A <see cref="CholeskyDecomposition" /> instance
        /// that can be used to solve linear systems, to compute inverse
        /// matrices, and to query the determinant or condition number of
        /// the matrix.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// The matrix is not symmetrical.
        /// </exception>
        public override CholeskyDecomposition GetCholeskyDecomposition(bool overwriteMatrix)
        {
            if (!IsSymmetrical)
            {
                throw new InvalidOperationException();
            }

            // Only the upper triangle is handed to the decomposition. Symmetry was checked above,
            // so nothing is lost.
            var other = SymmetricMatrix.Extract(this, RowCount, 0, 0, MatrixTriangle.Upper);

            return new DenseCholeskyDecomposition(
                other,
                overwriteMatrix);
        }

        #endregion

        #region GetSingularValueDecomposition method

        /// <overloads>
        /// Gets the representation of the matrix as a product of two
        /// orthonormal bases and a diagonal matrix of special shape
        /// (singular value decomposition.)
        /// </overloads>
        /// <summary>
        /// Gets the representation of the matrix as a product of two
        /// orthonormal bases and a diagonal matrix of special shape
        /// (singular value decomposition.)
        /// </summary>
        /// <param name="requestedFactors">
        /// A value that specifies flags indicating which factors of the 
        /// SVD should be returned. They can be <c>None</c>, to compute no factors, 
        /// <c>LeftSide</c>, <c>RightSide</c>, or <c>FullMatrices</c>.
        /// </param>
        /// <param name="overwriteMatrix">
        /// A <see cref="Boolean" /> value that indicates whether the algorithm can overwrite the current matrix with its
        /// decomposition factors. Specify <c>true</c> to save memory or <c>false</c> to have both the original matrix and 
        /// the factors in memory after the operation.
        /// </param>
        /// <returns>
        /// A new <see cref="SingularValueDecomposition" /> instance.
        /// </returns>
        public override SingularValueDecomposition GetSingularValueDecomposition(
            SingularValueDecompositionFactors requestedFactors, bool overwriteMatrix)
        {
            return new DenseSingularValueDecomposition(this, requestedFactors, overwriteMatrix);
        }

        #endregion

        #region GetEigenvalueDecomposition method

        /// <overloads>
        /// Gets the factorization of the matrix into eigenvalues and eigenvectors.
        /// </overloads>
        /// <summary>
        /// Gets the factorization of the matrix into eigenvalues and eigenvectors.
        /// </summary>
        /// <param name="overwriteMatrix">
        /// A <see cref="Boolean" /> value that indicates whether the algorithm can overwrite the current matrix with its
        /// decomposition factors. Specify <c>true</c> to save memory or <c>false</c> to have both the original matrix and 
        /// the factors in memory after the operation.
        /// </param>
        /// <returns>
        /// A new <see cref="EigenvalueDecomposition" /> instance.
        /// </returns>
        public override EigenvalueDecomposition GetEigenvalueDecomposition(bool overwriteMatrix)
        {
            return new NonsymmetricEigenvalueDecomposition(this, overwriteMatrix);
        }
        #endregion

        #endregion

        #region Arithmetic

        /// <summary>
        /// Returns the sum of two matrices.
        /// </summary>
        /// <param name="matrix1">The left addend.</param>
        /// <param name="matrix2">The right addend.</param>
        /// <returns>The result of the matrix addition.</returns>
        /// <exception cref="ArgumentNullException">
        /// Parameter <paramref name="matrix1" /> or <paramref name="matrix2" />
        /// is <c>null</c>.
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// The matrices are of different dimension (<see cref="DimensionType.Row"/>
        /// or <see cref="DimensionType.Column" />).
        /// </exception>
        public static DenseMatrix Add(DenseMatrix matrix1, DenseMatrix matrix2)
        {
            if (ReferenceEquals(matrix1, null))
            {
                throw new ArgumentNullException("matrix1");
            }
            if (ReferenceEquals(matrix2, null))
            {
                throw new ArgumentNullException("matrix2");
            }

            if (matrix1.RowCount != matrix2.RowCount)
            {
                throw DimensionMismatchException.Row("matrix1", "matrix2");
            }
            if (matrix2.ColumnCount != matrix2.ColumnCount)
            {
                throw DimensionMismatchException.Column("matrix1", "matrix2");
            }

            var result = Matrix.Create(matrix1.RowCount, matrix2.ColumnCount);

            return Add(matrix1, 1, matrix2, result);
        }

        /// <summary>
        /// Returns the sum of two matrices.
        /// </summary>
        /// <param name="matrix1">The left addend.</param>
        /// <param name="factor">A factor with which the second matrix should be scaled.</param>
        /// <param name="matrix2">The right addend.</param>
        /// <param name="resultMatrix">The matrix to hold the result.</param>
        /// <returns>The result of the matrix addition.</returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// Parameter <paramref name="matrix1" /> is <c>null</c>.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// <paramref name="matrix2" /> is <c>null</c>.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// <paramref name="resultMatrix" /> is <c>null</c>.
        /// </para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// The matrices are of different dimension (<see cref="DimensionType.Row" />
        /// or <see cref="DimensionType.Column" />).
        /// </exception>
        public static DenseMatrix Add(DenseMatrix matrix1, double factor, DenseMatrix matrix2, DenseMatrix resultMatrix)
        {
            if (ReferenceEquals(matrix1, null))
            {
                throw new ArgumentNullException("matrix1");
            }
            if (ReferenceEquals(matrix2, null))
            {
                throw new ArgumentNullException("matrix2");
            }
            if (ReferenceEquals(resultMatrix, null))
            {
                throw new ArgumentNullException("resultMatrix");
            }

            if (matrix1.RowCount != matrix2.RowCount)
            {
                throw DimensionMismatchException.Row("matrix1", "matrix2");
            }
            if (matrix1.columnCount != matrix2.columnCount)
            {
                throw DimensionMismatchException.Column("matrix1", "matrix2");
            }

            if (matrix1.RowCount != resultMatrix.RowCount)
            {
                throw DimensionMismatchException.Row("resultMatrix", "matrix1");
            }
            if (matrix1.ColumnCount != resultMatrix.ColumnCount)
            {
                throw DimensionMismatchException.Column("resultMatrix", "matrix1");
            }

            if (factor == 0)
            {
                // With factor 0 the second matrix is ignored, and the result is a copy of the
                // first.
                matrix1.CopyTo(resultMatrix);
            }
            else
            {
                var i1 = matrix1.Columns.GetEnumerator();
                var i2 = matrix2.Columns.GetEnumerator();

                // All three column enumerators advance in step. They yield reused views, so each
                // triple is consumed before the next MoveNext.
                foreach (DenseVector ignore1 in resultMatrix.Columns)
                {
                    var ignore2 = i1.MoveNext();
                    var ignore3 = i2.MoveNext();

                    var v1 = (DenseVector)i1.Current;
                    var v2 = (DenseVector)i2.Current;

                    DenseVector.AddScaled(v1, factor, v2, ignore1);
                }
            }

            return resultMatrix;
        }

        /// <summary>
        /// Subtracts the second of two matrices from the first.
        /// </summary>
        /// <param name="matrix1">The minuend.</param>
        /// <param name="matrix2">The subtrahend.</param>
        /// <returns>The result of the matrix subtraction.</returns>
        /// <exception cref="ArgumentNullException">
        /// Parameter <paramref name="matrix1" /> or <paramref name="matrix2" />
        /// is <c>null</c>.
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// The matrices are of different dimension (<see cref="DimensionType.Row" />
        /// or <see cref="DimensionType.Column" />).
        /// </exception>
        public static DenseMatrix Subtract(DenseMatrix matrix1, DenseMatrix matrix2)
        {
            if (ReferenceEquals(matrix1, null))
            {
                throw new ArgumentNullException("matrix1");
            }
            if (ReferenceEquals(matrix2, null))
            {
                throw new ArgumentNullException("matrix2");
            }
            if (matrix1.RowCount != matrix2.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix2",
                    DimensionType.Column, "matrix1");
            }
            if (matrix1.ColumnCount != matrix2.ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "matrix2",
                    DimensionType.Column, "matrix1");
            }

            var result = Matrix.Create(matrix1.RowCount, matrix2.ColumnCount);

            return Add(matrix1, -1, matrix2, result);
        }

        /// <summary>
        /// Subtracts the second of two matrices from the first, and
        /// stores the result in the given result matrix.
        /// </summary>
        /// <param name="matrix1">The minuend.</param>
        /// <param name="matrix2">The subtrahend.</param>
        /// <param name="resultMatrix">The matrix to hold the result.</param>
        /// <returns>The result of the matrix subtraction.</returns>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// Parameter <paramref name="matrix1" /> is <c>null</c>.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// <paramref name="matrix2" /> is <c>null</c>.
        /// </para>
        /// <para>
        /// -Or-
        /// </para>
        /// <para>
        /// <paramref name="resultMatrix" /> is <c>null</c>.
        /// </para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// The matrices are of different dimension (<see cref="DimensionType.Row" />
        /// or <see cref="DimensionType.Column" />).
        /// </exception>
        public static DenseMatrix Subtract(DenseMatrix matrix1, DenseMatrix matrix2, DenseMatrix resultMatrix)
        {
            return Add(matrix1, -1, matrix2, resultMatrix);
        }

        /// <overloads>
        /// Scales a matrix.
        /// </overloads>
        /// <summary>
        /// Scales a matrix by a scalar.
        /// </summary>
        /// <param name="factor">The scalar.</param>
        /// <returns>The result of the scaling.</returns>
        public override Matrix Multiply(double factor)
        {
            // A zero factor clears the storage instead of multiplying, so the entries become
            // exactly 0 whatever they held before.
            if (factor == 0)
            {
                SetToZero();
                return this;
            }
            if (factor == 1)
            {
                return this;
            }

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // A contiguous column-major block is scaled with one call. A padded block is
                // scaled per column, so padding is left alone.
                if (rowCount == storage.LeadingDimension)
                {
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(rowCount * columnCount, factor, storage.AsArraySlice());
                }
                else
                {
                    for (int column = 0; column < columnCount; column++)
                    {
                        CoreImplementations.LinearAlgebra.MultiplyInPlace(rowCount, factor, storage.Column(column));
                    }
                }
            }
            else
            {
                if (columnCount == storage.LeadingDimension)
                {
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(rowCount * columnCount, factor, storage.AsArraySlice());
                }
                else
                {
                    for (int row = 0; row < rowCount; row++)
                    {
                        CoreImplementations.LinearAlgebra.MultiplyInPlace(columnCount, factor, storage.Column(row));
                    }
                }
            }

            return this;
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Populates a <see cref="SerializationInfo" /> with the data needed to serialize the matrix.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination for this serialization.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (ReferenceEquals(info, null))
            {
                throw new ArgumentNullException("info");
            }

            // The base class writes the dimensions, which the deserialization constructor reads
            // back before the values.
            base.GetObjectData(info, context);
            // ToArray's default order decides the serialized layout. The deserialization
            // constructor reads it back as column-major with rowCount as leading dimension, so the
            // two must stay in agreement.
            double[] values = ToArray();
            info.AddValue("values", values, values.GetType());
        }
        #endregion

        #region Access to internals for high-performance code

        internal Extreme.Collections.Array2D<double> Storage
        {
            get
            {
                return storage;
            }
            set
            {
                storage = value;
            }
        }

        /// <summary>
        /// A column-major matrix returns its own storage, so writes go straight through. A
        /// row-major matrix returns a transposed copy.
        /// </summary>
        internal Extreme.Collections.Array2D<double> GetColumnMajorStorage()
        {
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                return storage;
            }
            else
            {
                return storage.Transpose(columnCount, rowCount);
            }
        }

        /// <summary>
        /// A column-major matrix gets the original storage from GetColumnMajorStorage and needs no
        /// write-back. Only the transposed copy of a row-major matrix is copied back.
        /// </summary>
        internal void SetColumnMajorStorage(Extreme.Collections.Array2D<double> value)
        {
            if (elementOrder != MatrixElementOrder.ColumnMajor)
            {
                value.TransposeTo(rowCount, columnCount, storage);
            }
        }

        /// <summary>
        /// Gets an array containing the underlying storage of the matrix.
        /// </summary>
        /// <returns>
        /// The <c>Offset</c> and <c>Increment</c> properties define specific
        /// entries.
        /// </returns>
        /// <exclude />
        public double[] StorageArray
        {
            get
            {
                return storage.Values;
            }
        }

        /// <summary>
        /// Gets the specific offset within <see cref="StorageArray" />
        /// at which the matrix's elements start.
        /// </summary>
        /// <exclude />
        public int StorageOffset
        {
            get
            {
                return storage.Offset;
            }
        }

        /// <summary>
        /// Gets the increment (stride) between positions in the
        /// array.
        /// </summary>
        /// <exclude />
        public int StorageIncrement
        {
            get
            {
                return storage.LeadingDimension;
            }
        }
        #endregion

        /// <summary>
        /// Cloning goes through ToDenseMatrix.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.ToDenseMatrix();
        }

        void IResizableMatrix.Resize(int rowCount, int columnCount)
        {
            if (rowCount < 0)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }
            if (columnCount < 0)
            {
                throw new ArgumentOutOfRangeException("columnCount");
            }

            if (rowCount > this.rowCount || columnCount > this.columnCount)
            {
                var newMatrix = Matrix.Create(rowCount, columnCount);

                // The overlapping top-left block is copied into a fresh zero-initialized matrix,
                // whose storage is then adopted.
                var subMatrix = this.GetSubmatrix(0, Math.Min(rowCount, this.rowCount) - 1, 0,
                    Math.Min(columnCount, this.columnCount) - 1);
                var newSubmatrix = subMatrix.CopyTo(newMatrix);

                this.storage = new Extreme.Collections.Array2D<double>(newMatrix.StorageArray, newMatrix.StorageOffset, newMatrix.StorageIncrement);
                this.elementOrder = newMatrix.elementOrder;
            }

            // Shrinking only lowers the counts. The storage and leading dimension stay the same,
            // so the matrix becomes a padded view.
            this.rowCount = rowCount;
            this.columnCount = columnCount;
        }

        void IResizableMatrix.DeleteRow(int row)
        {
            if (row < 0 || row >= this.rowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }

            // Move the array to the origin so we don't have to keep track
            // of an overhead.
            if (this.storage.Offset != 0)
            {
                this.CloneData();
            }

            // The count is reduced first, so the loop bound below covers the rows that used to
            // follow the deleted one.
            this.rowCount--;

            if (elementOrder == MatrixElementOrder.RowMajor)
            {
                // In row-major storage each later row moves up one line. Copying in increasing
                // order is safe because each row goes to a lower address.
                for (int i = row + 1; i <= this.rowCount; i++)
                {
                    Array.Copy(this.storage.Values, this.storage.Offset + i * this.storage.LeadingDimension,
                        this.storage.Values, this.storage.Offset + (i - 1) * this.storage.LeadingDimension, this.columnCount);
                }
            }
            else
            {
                for (int j = 0; j < this.columnCount; j++)
                {
                    // In column-major storage, the values below the deleted row are shifted up by
                    // one within each column. The leading dimension is unchanged, so a gap is left
                    // at the end of each column.
                    int count = this.storage.Offset + j * this.storage.LeadingDimension + row;
                    Array.Copy(this.storage.Values, count + 1, this.storage.Values, count,
                        this.rowCount - row);
                }
            }
        }

        void IResizableMatrix.DeleteColumn(int column)
        {
            if (column < 0 || column >= this.columnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }

            // Move the array to the origin so we don't have to keep track
            // of an overhead.
            if (this.storage.Offset != 0)
            {
                CloneData();
            }

            this.columnCount--;

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // Each later column moves left by one whole leading dimension.
                for (int j = column + 1; j <= this.columnCount; j++)
                {
                    Array.Copy(this.storage.Values, this.storage.Offset + j * this.storage.LeadingDimension,
                        this.storage.Values, this.storage.Offset + (j - 1) * this.storage.LeadingDimension,
                        this.rowCount);
                }
            }
            else
            {
                for (int i = 0; i < this.rowCount; i++)
                {
                    // In row-major storage, the values right of the deleted column are shifted
                    // left within each row.
                    int offset = this.storage.Offset + i * this.storage.LeadingDimension + column;
                    Array.Copy(this.storage.Values, offset + 1, this.storage.Values, offset,
                        this.columnCount - column);
                }
            }
        }

        void IResizableMatrix.DeleteRows(int row, int count)
        {
            if (row < 0 || row >= this.rowCount)
            {
                throw new ArgumentOutOfRangeException("row");
            }
            if (count < 0 || count > this.rowCount - row)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // Move the array to the origin so we don't have to keep track
            // of an overhead.
            if (this.storage.Offset != 0)
            {
                CloneData();
            }

            // The count is reduced first, so the copy lengths below use the remaining row count.
            this.rowCount -= count;

            if (this.elementOrder == MatrixElementOrder.RowMajor)
            {
                Array.Copy(this.storage.Values, this.storage.Offset + (row + count) * this.storage.LeadingDimension,
                    this.storage.Values, this.storage.Offset + row * this.storage.LeadingDimension,
                    this.storage.LeadingDimension * (this.rowCount - row - 1) + columnCount);
            }
            else
            {
                for (int j = 0; j < this.columnCount; j++)
                {
                    // Each column's tail below the removed block is shifted up by count. The
                    // leading dimension is kept.
                    Array.Copy(this.storage.Values,
                        this.storage.Offset + row + count + j * this.storage.LeadingDimension,
                        this.storage.Values,
                        this.storage.Offset + row + j * this.storage.LeadingDimension,
                        this.rowCount - row);
                }
            }
        }

        void IResizableMatrix.DeleteColumns(int column, int count)
        {
            if (column < 0 || column >= this.columnCount)
            {
                throw new ArgumentOutOfRangeException("column");
            }
            if (count < 0 || count > this.columnCount - column)
            {
                throw new ArgumentOutOfRangeException("count");
            }

            // Move the array to the origin so we don't have to keep track
            // of an overhead.
            if (this.storage.Offset != 0)
            {
                CloneData();
            }

            this.columnCount -= count;

            if (this.elementOrder == MatrixElementOrder.ColumnMajor)
            {
                Array.Copy(this.storage.Values, this.storage.Offset + (column + count) * this.storage.LeadingDimension,
                    this.storage.Values, this.storage.Offset + column * this.storage.LeadingDimension,
                    this.storage.LeadingDimension * (this.columnCount - column - 1) + this.rowCount);
            }
            else
            {
                for (int i = 0; i < this.rowCount; i++)
                {
                    Array.Copy(this.storage.Values,
                        this.storage.Offset + column + count + i * this.storage.LeadingDimension,
                        this.storage.Values,
                        this.storage.Offset + column + i * this.storage.LeadingDimension,
                        this.columnCount - column);
                }
            }
        }

        void IResizableMatrix.AppendRow()
        {
            // Move the array to the origin so we don't have to keep track
            // of the origin.
            if (this.storage.Offset != 0)
            {
                CloneData();
            }

            // This is tricky, because the leading dimension might need to adjust.
            if (this.elementOrder == MatrixElementOrder.RowMajor)
            {
                // A new row-major row occupies ColumnCount values starting at rowCount * ld, so
                // the array must reach at least that size.
                int size = this.rowCount * this.storage.LeadingDimension + this.columnCount;
                if (this.storage.Values.Length < size)
                {
                    double[] temp = this.storage.Values;

                    // Array.Resize copies into a new array, which ends any sharing of storage with
                    // views created earlier. Elements beyond the old length start at 0.
                    Array.Resize(ref temp, size);

                    this.storage = new Extreme.Collections.Array2D<double>(temp, this.storage.Offset,
                        this.storage.LeadingDimension);
                }
                else
                {
                    // If the array is already big enough, the leftover values in the new row's
                    // slot are cleared.
                    Array.Clear(this.storage.Values, this.rowCount * this.storage.LeadingDimension,
                        this.columnCount);
                }
            }
            else
            {
                // A column-major array has room for another row only when ld exceeds rowCount.
                // Otherwise ld grows by one and the columns are spread out.
                if (this.rowCount == this.storage.LeadingDimension)
                {
                    int size = this.columnCount * (this.storage.LeadingDimension + 1);
                    if (this.storage.Values.Length < size)
                    {
                        double[] temp = this.storage.Values;

                        Array.Resize(ref temp, size);

                        this.storage = new Extreme.Collections.Array2D<double>(temp, this.storage.Offset,
                            this.storage.LeadingDimension);
                    }

                    // Columns are moved from last to first so that no column is overwritten before
                    // it has been moved. Column 0 keeps its position. For example, with 2 rows and
                    // 3 columns, column 2 moves from 4 to 6 and column 1 from 2 to 3.
                    for (int j = this.columnCount - 1; j > 0; j--)
                    {
                        Array.Copy(this.storage.Values, this.storage.Offset + j * this.storage.LeadingDimension,
                            this.storage.Values, this.storage.Offset + j * (this.storage.LeadingDimension + 1), this.rowCount);
                    }

                    this.storage = new Extreme.Collections.Array2D<double>(this.storage.Values,
                         this.storage.Offset, this.storage.LeadingDimension + 1);
                }

                // The new row's slot in each column is zeroed, because it may hold stale data or
                // padding.
                for (int i = 0; i < this.columnCount; i++)
                {
                    this.storage.Values[this.storage.Offset + rowCount + i * this.storage.LeadingDimension] = 0;
                }
            }

            this.rowCount++;
        }

        void IResizableMatrix.AppendRow(Vector values)
        {
            if (values.Length != ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Column);
            }

            ((IResizableMatrix)this).AppendRow();
            values.CopyTo(GetRow(RowCount - 1));
        }

        void IResizableMatrix.AppendColumn()
        {
            // Move the array to the origin so we don't have to keep track
            // of the origin.
            if (this.storage.Offset != 0)
            {
                CloneData();
            }

            // This is tricky, because the leading dimension might need to adjust.
            if (this.elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // A new column-major column occupies rowCount values starting at columnCount * ld.
                int size = this.columnCount * this.storage.LeadingDimension + this.rowCount;
                if (this.storage.Values.Length < size)
                {
                    double[] temp = this.storage.Values;

                    Array.Resize(ref temp, size);

                    this.storage = new Extreme.Collections.Array2D<double>(temp, this.storage.Offset,
                        this.storage.LeadingDimension);
                }
                else
                {
                    Array.Clear(this.storage.Values, this.columnCount * this.storage.LeadingDimension, this.rowCount);
                }
            }
            else
            {
                // A row-major array has room for another column only when ld exceeds columnCount.
                // Otherwise each row moves out by one, last row first.
                if (this.columnCount == this.storage.LeadingDimension)
                {
                    int size = this.rowCount * (this.storage.LeadingDimension + 1);
                    if (this.storage.Values.Length < size)
                    {
                        double[] temp = this.storage.Values;

                        Array.Resize(ref temp, size);

                        this.storage = new Extreme.Collections.Array2D<double>(temp, this.storage.Offset,
                            this.storage.LeadingDimension);
                    }

                    for (int i = this.rowCount - 1; i > 0; i--)
                    {
                        Array.Copy(this.storage.Values, this.storage.Offset + i * this.storage.LeadingDimension,
                            this.storage.Values, this.storage.Offset + i * (this.storage.LeadingDimension + 1), this.columnCount);
                    }

                    this.storage = new Extreme.Collections.Array2D<double>(this.storage.Values,
                         this.storage.Offset, this.storage.LeadingDimension + 1);
                }

                // The new column's slot in each row is zeroed.
                for (int i = 0; i < this.rowCount; i++)
                {
                    this.storage.Values[this.storage.Offset + columnCount + i * this.storage.LeadingDimension] = 0;
                }
            }

            this.columnCount++;
        }

        void IResizableMatrix.AppendColumn(Vector values)
        {
            if (values.Length != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Row);
            }

            ((IResizableMatrix)this).AppendColumn();
            // The empty column is appended first, then filled from the given values.
            var ignore = values.CopyTo(GetColumn(ColumnCount - 1));
        }

        void IResizableMatrix.AppendRows(Matrix values)
        {
            ((IResizableMatrix)this).InsertRows(this.RowCount, values);
        }

        void IResizableMatrix.AppendColumns(Matrix values)
        {
            ((IResizableMatrix)this).InsertColumns(this.ColumnCount, values);
        }

        void IResizableMatrix.InsertRow(int index, Vector values)
        {
            // An index equal to RowCount is an append and is routed there before the range check.
            if (index == this.RowCount)
            {
                ((IResizableMatrix)this).AppendRow(values);
                return;
            }

            if (index < 0 || index > this.RowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (values.Length != ColumnCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Column);
            }

            // Move the array to the origin so we don't have to keep track
            // of an overhead.
            if (this.storage.Offset != 0)
            {
                CloneData();
            }

            if (this.elementOrder == MatrixElementOrder.RowMajor)
            {
                // One more row-major line is needed. After the resize, all lines from index onward
                // move up by one.
                int size = this.rowCount * this.storage.LeadingDimension + this.columnCount;

                if (this.storage.Values.Length < size)
                {
                    double[] temp = this.storage.Values;

                    Array.Resize(ref temp, size);

                    this.storage = new Extreme.Collections.Array2D<double>(temp, this.storage.Offset,
                        this.storage.LeadingDimension);
                }

                Array.Copy(this.storage.Values, this.storage.Offset + index * this.storage.LeadingDimension,
                    this.storage.Values, this.storage.Offset + (index + 1) * this.storage.LeadingDimension,
                    this.storage.Values.Length - this.storage.Offset - (index + 1) * this.storage.LeadingDimension);
            }
            else if (this.rowCount == this.storage.LeadingDimension)
            {
                int size = this.columnCount * (this.storage.LeadingDimension + 1);

                if (this.storage.Values.Length < size)
                {
                    double[] temp = this.storage.Values;

                    Array.Resize(ref temp, size);

                    this.storage = new Extreme.Collections.Array2D<double>(temp, this.storage.Offset,
                        this.storage.LeadingDimension);
                }

                // Columns are processed from last to first. The part below index moves by j + 1,
                // which leaves a one-element gap at index, and the part above index moves by j.
                // Column 0's head stays in place, hence the break.
                for (int j = this.columnCount - 1; j >= 0; j--)
                {
                    Array.Copy(this.storage.Values, this.storage.Offset + index + j * this.storage.LeadingDimension,
                        this.storage.Values, this.storage.Offset + index + 1 + j * (this.storage.LeadingDimension + 1),
                        this.rowCount - index);

                    if (j == 0)
                    {
                        break;
                    }

                    Array.Copy(this.storage.Values, this.storage.Offset + j * this.storage.LeadingDimension,
                        this.storage.Values, this.storage.Offset + j * (this.storage.LeadingDimension + 1), index);
                }

                // The leading dimension grows by one to take in the inserted row.
                this.storage = new Extreme.Collections.Array2D<double>(this.storage.Values,
                     this.storage.Offset, this.storage.LeadingDimension + 1);
            }

            this.rowCount++;

            // The row count is raised before GetRow so that the new index is in range.
            values.CopyTo(GetRow(index));
        }

        void IResizableMatrix.InsertColumn(int index, Vector values)
        {
            if (index == this.ColumnCount)
            {
                ((IResizableMatrix)this).AppendColumn(values);
                return;
            }

            if (index < 0 || index > this.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (values.Length != RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Length, "values", DimensionType.Row);
            }

            // Move the array to the origin so we don't have to keep track
            // of an overhead.
            if (this.storage.Offset != 0)
            {
                CloneData();
            }

            if (this.elementOrder == MatrixElementOrder.ColumnMajor)
            {
                int size = this.columnCount * this.storage.LeadingDimension + this.rowCount;

                if (this.storage.Values.Length < size)
                {
                    double[] temp = this.storage.Values;

                    Array.Resize(ref temp, size);

                    this.storage = new Extreme.Collections.Array2D<double>(temp, this.storage.Offset,
                        this.storage.LeadingDimension);
                }

                // Column-major insert: every column from index onward moves right by one leading
                // dimension.
                Array.Copy(this.storage.Values, this.storage.Offset + index * this.storage.LeadingDimension,
                    this.storage.Values, this.storage.Offset + (index + 1) * this.storage.LeadingDimension,
                    this.storage.Values.Length - this.storage.Offset - (index + 1) * this.storage.LeadingDimension);
            }
            else if (this.columnCount == this.storage.LeadingDimension)
            {
                int size = this.rowCount * (this.storage.LeadingDimension + 1);

                if (this.storage.Values.Length < size)
                {
                    double[] temp = this.storage.Values;

                    Array.Resize(ref temp, size);

                    this.storage = new Extreme.Collections.Array2D<double>(temp, this.storage.Offset,
                        this.storage.LeadingDimension);
                }

                // This is the row-major counterpart of the spread in InsertRow. Rows are processed
                // from last to first, and each row's tail leaves a one-element gap at index.
                for (int i = this.rowCount - 1; i >= 0; i--)
                {
                    Array.Copy(this.storage.Values, this.storage.Offset + index + i * this.storage.LeadingDimension,
                        this.storage.Values, this.storage.Offset + index + 1 + i * (this.storage.LeadingDimension + 1),
                        this.columnCount - index);

                    if (i == 0)
                    {
                        break;
                    }

                    Array.Copy(this.storage.Values, this.storage.Offset + i * this.storage.LeadingDimension,
                        this.storage.Values, this.storage.Offset + i * (this.storage.LeadingDimension + 1), index);
                }

                this.storage = new Extreme.Collections.Array2D<double>(this.storage.Values,
                     this.storage.Offset, this.storage.LeadingDimension + 1);
            }

            this.columnCount++;

            values.CopyTo(GetColumn(index));
        }

        void IResizableMatrix.InsertRows(int index, Matrix values)
        {
            if (index < 0 || index > this.RowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (values.columnCount != this.columnCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "values", DimensionType.Column);
            }

            // Move the array to the origin so we don't have to keep track
            // of an overhead.
            if (this.storage.Offset != 0)
            {
                CloneData();
            }

            if (this.elementOrder == MatrixElementOrder.RowMajor)
            {
                // The array must reach the end of the last row once values.rowCount rows have been
                // added.
                int size = (this.rowCount + values.rowCount - 1) * this.storage.LeadingDimension + this.columnCount;

                if (this.storage.Values.Length < size)
                {
                    double[] temp = this.storage.Values;

                    Array.Resize(ref temp, size);

                    this.storage = new Extreme.Collections.Array2D<double>(temp, this.storage.Offset,
                        this.storage.LeadingDimension);
                }

                // When inserting at the end, no existing row needs to move.
                if (index < this.rowCount)
                {
                    Array.Copy(this.storage.Values,
                        this.storage.Offset + index * this.storage.LeadingDimension,
                        this.storage.Values,
                        this.storage.Offset + (index + values.rowCount) * this.storage.LeadingDimension,
                        this.storage.Values.Length - this.storage.Offset - (index + values.rowCount) * this.storage.LeadingDimension);
                }
            }
            else if (this.rowCount + values.RowCount > this.storage.LeadingDimension)
            {
                int size = this.columnCount * (this.storage.LeadingDimension + values.rowCount);

                if (this.storage.Values.Length < size)
                {
                    double[] temp = this.storage.Values;

                    Array.Resize(ref temp, size);

                    this.storage = new Extreme.Collections.Array2D<double>(temp, this.storage.Offset,
                        this.storage.LeadingDimension);
                }

                // The same backward spread as InsertRow, with a gap of values.rowCount at index in
                // each column.
                for (int j = this.columnCount - 1; j >= 0; j--)
                {
                    Array.Copy(this.storage.Values, this.storage.Offset + index + j * this.storage.LeadingDimension,
                        this.storage.Values,
                        this.storage.Offset + index + values.rowCount + j * (this.storage.LeadingDimension + values.rowCount),
                        this.rowCount - index);

                    if (j == 0)
                    {
                        break;
                    }

                    Array.Copy(this.storage.Values,
                        this.storage.Offset + j * this.storage.LeadingDimension,
                        this.storage.Values,
                        this.storage.Offset + j * (this.storage.LeadingDimension + values.rowCount),
                        index);
                }

                this.storage = new Extreme.Collections.Array2D<double>(this.storage.Values,
                     this.storage.Offset, this.storage.LeadingDimension + values.rowCount);
            }

            this.rowCount += values.rowCount;

            // The inserted block is written through a submatrix view once the counts have been
            // updated.
            values.CopyTo(GetSubmatrix(index, index + values.rowCount - 1, 0, this.columnCount - 1));
        }

        void IResizableMatrix.InsertColumns(int index, Matrix values)
        {
            if (index < 0 || index > this.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            if (values.rowCount != this.rowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "values", DimensionType.Row);
            }

            // Move the array to the origin so we don't have to keep track
            // of an overhead.
            if (this.storage.Offset != 0)
            {
                CloneData();
            }

            if (this.elementOrder == MatrixElementOrder.ColumnMajor)
            {
                int size = (this.columnCount + values.columnCount - 1) * this.storage.LeadingDimension + this.rowCount;

                if (this.storage.Values.Length < size)
                {
                    double[] temp = this.storage.Values;

                    Array.Resize(ref temp, size);

                    this.storage = new Extreme.Collections.Array2D<double>(temp, this.storage.Offset,
                        this.storage.LeadingDimension);
                }

                if (index < this.columnCount)
                {
                    Array.Copy(this.storage.Values, this.storage.Offset + index * this.storage.LeadingDimension,
                        this.storage.Values, this.storage.Offset + (index + values.columnCount) * this.storage.LeadingDimension,
                        this.storage.Values.Length - this.storage.Offset - (index + values.columnCount) * this.storage.LeadingDimension);
                }
            }
            else if (this.columnCount + values.ColumnCount > this.storage.LeadingDimension)
            {
                int size = this.rowCount * (this.storage.LeadingDimension + values.columnCount);

                if (this.storage.Values.Length < size)
                {
                    double[] temp = this.storage.Values;

                    Array.Resize(ref temp, size);

                    this.storage = new Extreme.Collections.Array2D<double>(temp, this.storage.Offset,
                        this.storage.LeadingDimension);
                }

                for (int i = this.rowCount - 1; i >= 0; i--)
                {
                    Array.Copy(this.storage.Values, this.storage.Offset + index + i * this.storage.LeadingDimension,
                        this.storage.Values,
                        this.storage.Offset + index + values.columnCount + i * (this.storage.LeadingDimension + values.columnCount),
                        this.columnCount - index);

                    if (i == 0)
                    {
                        break;
                    }

                    Array.Copy(this.storage.Values, this.storage.Offset + i * this.storage.LeadingDimension,
                        this.storage.Values, this.storage.Offset + i * (this.storage.LeadingDimension + values.columnCount),
                        index);
                }

                this.storage = new Extreme.Collections.Array2D<double>(this.storage.Values,
                     this.storage.Offset, this.storage.LeadingDimension + values.columnCount);
            }

            this.columnCount += values.columnCount;

            // The inserted columns are filled through a submatrix view over the new range.
            var ignore = values.CopyTo(GetSubmatrix(0, this.rowCount - 1, index, index + values.columnCount - 1));
        }

        /// <summary>
        /// Replacing is a delete followed by an insert at the same index, so count and
        /// values.RowCount may differ.
        /// </summary>
        void IResizableMatrix.ReplaceRows(int index, int count, Matrix values)
        {
            ((IResizableMatrix)this).DeleteRows(index, count);
            ((IResizableMatrix)this).InsertRows(index, values);
        }

        /// <summary>
        /// Column replacement likewise deletes count columns and then inserts all of values.
        /// </summary>
        void IResizableMatrix.ReplaceColumns(int index, int count, Matrix values)
        {
            ((IResizableMatrix)this).DeleteColumns(index, count);
            ((IResizableMatrix)this).InsertColumns(index, values);
        }
    }
}
