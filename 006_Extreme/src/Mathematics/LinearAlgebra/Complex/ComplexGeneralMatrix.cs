using System;
using System.Runtime.Serialization;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Complex;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents a general matrix with <see cref="DoubleComplex"/> components.
    /// </summary>
    [Serializable]
    public sealed class ComplexGeneralMatrix : ComplexMatrix, ISerializable, IComplexStorage, System.ICloneable
    {
        /// <summary>
        /// Element storage. Views made by GetRow, GetColumn, GetDiagonal, GetSubmatrix, Transpose
        /// and the enumerators share this array, so writes through a view change this matrix and
        /// the reverse.
        /// </summary>
        internal DoubleComplex[] data;
        internal MatrixElementOrder elementOrder;

        /// <summary>
        /// Entry (row, column) is at offset + row + column * stride in column-major order, or
        /// offset + row * stride + column in row-major order. For a view, stride can exceed the
        /// visible row or column count, and offset can be nonzero.
        /// </summary>
        internal int stride, offset;

        /// <summary>
        /// Returns an identity matrix of the indicated dimension.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <returns></returns>
        public static ComplexGeneralMatrix GetIdentity(int dimension)
        {
            ComplexGeneralMatrix matrix = new ComplexGeneralMatrix(dimension, dimension, MatrixElementOrder.ColumnMajor);
            // Each diagonal step moves one row down and one column right, which is 1 + stride. For
            // a 3x3 matrix with stride 3, the ones go to indexes 0, 4 and 8.
            int offset = matrix.offset;
            for (int i = 0; i < dimension; i++)
            {
                matrix.data[offset] = DoubleComplex.One;
                offset += 1 + matrix.stride;
            }
            return matrix;
        }

        #region Constructors

        /// <summary>
        /// Creates a new <see cref="ComplexGeneralMatrix"/>.
        /// </summary>
        /// <param name="rowCount">The number of rows in the matrix.</param>
        /// <param name="columnCount">The number of columns in the matrix.</param>
        public ComplexGeneralMatrix(int rowCount, int columnCount)
            : this(rowCount, columnCount, MatrixElementOrder.ColumnMajor)
        {
        }

        /// <summary>
        /// Creates a new <see cref="ComplexGeneralMatrix"/> with all entries initialized to the specified value.
        /// </summary>
        /// <param name="rowCount">The number of rows in the matrix.</param>
        /// <param name="columnCount">The number of columns in the matrix.</param>
        /// <param name="value">The value.</param>
        public ComplexGeneralMatrix(
            int rowCount, int columnCount, DoubleComplex value)
            : this(rowCount, columnCount, MatrixElementOrder.ColumnMajor)
        {
            // The new array already holds zeros, so only the fill value has to be written, one
            // column view at a time.
            foreach (ComplexGeneralVector v in Columns)
                v.SetValue(value);
        }

        /// <summary>
        /// Creates a new <see cref="ComplexGeneralMatrix"/> with the indicated ordering of elements.
        /// </summary>
        /// <param name="rowCount">The number of rows in the matrix.</param>
        /// <param name="columnCount">The number of columns in the matrix.</param>
        /// <param name="elementOrder">Indicates whether the entries are ordered in column-major or row-major order.</param>
        public ComplexGeneralMatrix(int rowCount, int columnCount, MatrixElementOrder elementOrder)
            : base(rowCount, columnCount)
        {
            // The counts are checked only after the base constructor has run with them.
            if (rowCount < 0)
                ThrowException.ArgumentOutOfRange("rowCount");
            if (columnCount < 0)
                ThrowException.ArgumentOutOfRange("columnCount");
            this.elementOrder = elementOrder;
            // A zero row or column count gives an empty array. That is valid, but GetRow(0) and
            // GetColumn(0) then reject it, so enumerating Rows or Columns of such a matrix throws.
            data = new DoubleComplex[rowCount * columnCount];
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                this.elementOrder = MatrixElementOrder.ColumnMajor;
                // The stride is read from the field the base constructor set, not from the
                // parameter. It is the distance between consecutive columns: the row count for
                // column-major storage.
                stride = this.rowCount;
            }
            else
            {
                this.elementOrder = MatrixElementOrder.RowMajor;
                // For row-major storage the stride is the distance between consecutive rows, which
                // is the column count.
                stride = this.columnCount;
            }
        }

        /// <summary>
        /// Creates a new <see cref="ComplexGeneralMatrix"/> with the indicated two-dimensional specifying the components.
        /// </summary>
        /// <param name="components">An array indicating the components of the matrix.</param>
        public ComplexGeneralMatrix(DoubleComplex[,] components)
            : base(0, 0)
        {
            if (components == null)
                ThrowException.ArgumentNull("components");
            data = new DoubleComplex[components.Length];

            int k = 0;
            // GetUpperBound + 1 equals the length only for a zero-based array, which is what a C#
            // DoubleComplex[,] is. The data are copied row by row, so the matrix is stored
            // row-major.
            rowCount = components.GetUpperBound(0) + 1;
            columnCount = components.GetUpperBound(1) + 1;
            stride = columnCount;
            elementOrder = MatrixElementOrder.RowMajor;

            for (int i = 0; i < rowCount; i++)
                for (int j = 0; j < columnCount; j++)
                    data[k++] = components[i,j];
        }

        /// <summary>
        /// Represents a constructor as required by the ISerializable interface.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ComplexGeneralMatrix(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            if (info == null)
                ThrowException.ArgumentNull("info");
            // GetObjectData writes a dense array from GetComponents. It is read back here as
            // column-major with stride equal to the row count and offset left at 0. Changing
            // either side means changing the other.
            data = (DoubleComplex[])info.GetValue("data", typeof(DoubleComplex[]));
            elementOrder = MatrixElementOrder.ColumnMajor;
            stride = rowCount;
        }
        /// <summary>
        /// Creates a new <see cref="ComplexGeneralMatrix"/> with the indicated dimensions and elements.
        /// </summary>
        /// <param name="rowCount">The number of rows in the matrix.</param>
        /// <param name="columnCount">The number of columns in the matrix.</param>
        /// <param name="components">An array holding the components in column-major order.</param>
        public ComplexGeneralMatrix(int rowCount, int columnCount, DoubleComplex[] components)
            : this(rowCount, columnCount, components, MatrixElementOrder.ColumnMajor)
        {
        }

        /// <summary>
        /// Creates a new <see cref="ComplexGeneralMatrix"/> with the indicated dimensions and elements.
        /// </summary>
        /// <param name="rowCount">The number of rows in the matrix.</param>
        /// <param name="columnCount">The number of columns in the matrix.</param>
        /// <param name="components">An array holding the components in column-major order.</param>
        /// <param name="reuseComponentArray">Indicates whether the component array should be reused.</param>
        public ComplexGeneralMatrix(int rowCount, int columnCount, DoubleComplex[] components, bool reuseComponentArray)
            : this(rowCount, columnCount, components, MatrixElementOrder.ColumnMajor, reuseComponentArray)
        {
        }

        /// <summary>
        /// Creates a new <see cref="ComplexGeneralMatrix"/> with the indicated dimensions and elements.
        /// </summary>
        /// <param name="rowCount">The number of rows in the matrix.</param>
        /// <param name="columnCount">The number of columns in the matrix.</param>
        /// <param name="components">An array holding the components in the element order described in <paramref name="elementOrder"/>.</param>
        /// <param name="elementOrder">Indicates whether the components are in column-major or row-major order.</param>
        public ComplexGeneralMatrix(int rowCount, int columnCount, DoubleComplex[] components, MatrixElementOrder elementOrder)
            : this(rowCount, columnCount, components, elementOrder, false)
        {
        }

        /// <summary>
        /// Creates a new <see cref="ComplexGeneralMatrix"/> with the indicated dimensions and elements.
        /// </summary>
        /// <param name="rowCount">Number of rows.</param>
        /// <param name="columnCount">Number of columns.</param>
        /// <param name="components">Components.</param>
        /// <param name="elementOrder">Element order.</param>
        /// <param name="reuseComponentArray">Indicates whether the component array should be reused.</param>
        public ComplexGeneralMatrix(int rowCount, int columnCount, DoubleComplex[] components,
            MatrixElementOrder elementOrder, bool reuseComponentArray)
            : base(rowCount, columnCount)
        {
            if (components == null)
                ThrowException.ArgumentNull("components");
            if (rowCount < 0)
                ThrowException.ArgumentOutOfRange("rowCount");
            if (columnCount < 0)
                ThrowException.ArgumentOutOfRange("columnCount");

            // When the array is reused, the matrix and the caller share it, and later writes
            // through either one show in both. Otherwise the matrix gets its own copy. The array
            // length is never compared with rowCount * columnCount here.
            if (reuseComponentArray)
                data = components;
            else
                data = (DoubleComplex[])components.Clone();

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                this.elementOrder = MatrixElementOrder.ColumnMajor;
                this.stride = this.rowCount;
            }
            else
            {
                this.elementOrder = MatrixElementOrder.RowMajor;
                this.stride = this.columnCount;
            }
        }

        /// <summary>
        /// View constructor: no argument checks and no copy. The caller must make offset, stride
        /// and the counts stay inside the components array for every entry the view can reach.
        /// </summary>
        internal ComplexGeneralMatrix(int rowCount, int columnCount, DoubleComplex[] components,
            int offset, int stride, MatrixElementOrder elementOrder)
            : base(rowCount, columnCount)
        {
            data = components;
            this.offset = offset;
            this.stride = stride;
            this.elementOrder = elementOrder;
        }

        #endregion Constructors

        #region Overriden from Matrix

        /// <summary>
        /// Gets the order in which the components of the matrix are stored.
        /// </summary>
        public override MatrixElementOrder ElementOrder
        {
            // Views made by Transpose or GetSubmatrix can have a different order than the matrix
            // they came from.
            get
            {
                return elementOrder;
            }
        }

        /// <summary>
        /// Returns a boolean value indicating whether the component at the given position is writable.
        /// </summary>
        /// <param name="row">The row position of the component, indexed from 0.</param>
        /// <param name="column">The column position of the component, indexed from 0.</param>
        /// <returns></returns>
        public override bool IsComponentWritable(int row, int column)
        {
            // Every in-range position of a dense matrix is writable. Out-of-range positions throw
            // instead of returning false.
            if (row < 0 ||row >= this.rowCount)
                ThrowException.ArgumentOutOfRange("row");
            if (column < 0 || column >= this.columnCount)
                ThrowException.ArgumentOutOfRange("column");
            return true;
        }

        /// <summary>
        /// Returns the component of the matrix at the indicated position.
        /// </summary>
        /// <param name="row">The row position of the component, indexed from 0.</param>
        /// <param name="column">The column position of the component, indexed from 0.</param>
        /// <returns></returns>
        public override DoubleComplex GetValue(int row, int column)
        {
            // The row and column are not checked here. Callers must keep them in range, because
            // only the array bounds limit access. In a view, an out-of-range index can reach
            // entries outside the view without any exception.
            if (elementOrder == MatrixElementOrder.ColumnMajor)
                return data[offset + row + column * stride];
            else 
                return data[offset + row * stride + column];
        }

        /// <summary>
        /// Sets the component of the matrix at the indicated position.
        /// </summary>
        /// <param name="value">The value to set the component to.</param>
        /// <param name="row">The row position of the component, indexed from 0.</param>
        /// <param name="column">The column position of the component, indexed from 0.</param>
        public override void SetValue(DoubleComplex value, int row, int column)
        {
            if (elementOrder == MatrixElementOrder.ColumnMajor)
                data[offset + row + column * stride] = value;
            else
                data[offset + row * stride + column] = value;
        }

        /// <summary>
        /// Gets the indicated diagonal of the matrix.
        /// </summary>
        /// <param name="index">A value indicating which diagonal is desired, where 0 indicates the central diagonal, -1 the diagonal below and so on.</param>
        /// <returns></returns>
        public override ComplexVector GetDiagonal(int index)
        {
            // Valid indexes run from -(rowCount - 1) to columnCount - 1. Index 0 is the main
            // diagonal, positive indexes are above it, negative indexes below.
            if (index <= -this.rowCount)
                ThrowException.ArgumentOutOfRange("index");
            if (index >= this.columnCount)
                ThrowException.ArgumentOutOfRange("index");
            // The layout formulas below are written for column-major storage. Row-major storage of
            // this matrix is column-major storage of its transpose, and transposing moves diagonal
            // k to diagonal -k.
            int rows = this.rowCount, columns = this.columnCount;
            if (elementOrder == MatrixElementOrder.RowMajor)
            {
                index = -index;
                rows = this.columnCount;
                columns = this.rowCount;
            }
            // A superdiagonal k starts at column k, so at offset + k * stride, and each step moves
            // by 1 + stride. For a 3x4 column-major matrix with stride 3, index 1 gives length 3
            // at 3, 7 and 11, which are (0,1), (1,2) and (2,3).
            if (index > 0)
                return new ComplexGeneralVector(Math.Min(rows, columns - index), data, offset + index * stride, 1 + stride);
            else
                return new ComplexGeneralVector(Math.Min(rows + index, columns), data, offset - index, 1 + stride);
        }

        /// <summary>
        /// Replaces the data with clones.
        /// </summary>
        /// <remarks>This method is useful when the data have been shared accidentally without the intention that future changes are propagated to the source.
        /// </remarks>
        public override void CloneData()
        {
            // The parameterless form always switches the storage to column-major.
            CloneData(MatrixElementOrder.ColumnMajor);
        }

        /// <summary>
        /// Replaces the data with clones using the given element storage order.
        /// </summary>
        /// <param name="elementOrder">The storage order of the new data.</param>
        public void CloneData(MatrixElementOrder elementOrder)
        {
            // The values are copied into a new compact array, with offset 0 and stride equal to
            // the count along the chosen order. Views made before this call keep the old array and
            // stop seeing changes to this matrix.
            DoubleComplex[] data = new DoubleComplex[rowCount * columnCount];
            int k;
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                k = 0;
                foreach (ComplexGeneralVector v in Columns)
                {
                    for (int i = 0; i < rowCount; i++)
                        data[k++] = v[i];
                }
                this.elementOrder = MatrixElementOrder.ColumnMajor;
                stride = rowCount;
            }
            else
            {
                k = 0;
                foreach (ComplexGeneralVector v in Rows)
                {
                    for (int j = 0; j < columnCount; j++)
                        data[k++] = v[j];
                }
                this.elementOrder = MatrixElementOrder.RowMajor;
                stride = columnCount;
            }
            offset = 0;
            // The fields change only after the copy is done, because the enumerators above read
            // the old layout while they copy.
            this.data = data;
        }

        /// <summary>
        /// Returns an enumerator capable of enumerating the rows of the matrix.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use Rows.GetEnumerator() instead.")]
        public override System.Collections.Generic.IEnumerator<ComplexVector> GetRowEnumerator()
        {
            return new ComplexGeneralMatrixRowEnumerator(this);
        }

        /// <summary>
        /// Returns an enumerator capable of enumerating the columns of the matrix.
        /// </summary>
        /// <returns></returns>
        [Obsolete("Use Columns.GetEnumerator() instead.")]
        public override System.Collections.Generic.IEnumerator<ComplexVector> GetColumnEnumerator()
        {
            return new ComplexGeneralMatrixColumnEnumerator(this);
        }

        /// <summary>
        /// Gets the indicated row of the matrix.
        /// </summary>
        /// <param name="row">The row number.</param>
        /// <param name="startColumn">The starting column.</param>
        /// <param name="endColumn">The last column.</param>
        /// <param name="columnStride">The stride between the components.</param>
        /// <returns></returns>
        public override ComplexVector GetRow(int row, int startColumn, int endColumn, int columnStride)
        {
            if (row < 0 || row >= rowCount)
                ThrowException.ArgumentOutOfRange("row");
            if (startColumn < 0 || startColumn >= columnCount)
                ThrowException.ArgumentOutOfRange("startColumn");
            if (endColumn < 0 || endColumn >= columnCount)
                ThrowException.ArgumentOutOfRange("endColumn");

            // The length counts start, start + stride, and so on, up to endColumn. For start 0,
            // end 5 and stride 2, it is 1 + 5 / 2 = 3, giving columns 0, 2 and 4. Integer division
            // drops a partial last step.
            int length;
            if (columnStride == 1)
                length = 1 + (endColumn - startColumn);
            else
                length = 1 + (endColumn - startColumn) / columnStride;

            // In column-major storage, neighbouring entries of a row are stride apart, so the
            // vector step is stride * columnStride. In row-major storage they are adjacent, so the
            // step is columnStride.
            if (elementOrder == MatrixElementOrder.ColumnMajor)
                return new ComplexGeneralVector(length, data, offset + row + this.stride * startColumn, this.stride * columnStride);
            else
                return new ComplexGeneralVector(length, data, offset + this.stride * row + startColumn, columnStride);
        }

        /// <summary>
        /// Gets the indicated column of the matrix.
        /// </summary>
        /// <param name="column">The column number.</param>
        /// <param name="startRow">The starting row.</param>
        /// <param name="endRow">The last row.</param>
        /// <param name="rowStride">The stride between the components.</param>
        /// <returns></returns>
        public override ComplexVector GetColumn(int column, int startRow, int endRow, int rowStride)
        {
            if (column < 0 || column >= columnCount)
                ThrowException.ArgumentOutOfRange("column");
            if (startRow < 0 || startRow >= rowCount)
                ThrowException.ArgumentOutOfRange("startRow");
            if (endRow < 0 || endRow >= rowCount)
                ThrowException.ArgumentOutOfRange("endRow");

            int length;
            if (rowStride == 1)
                length = 1 + (endRow - startRow);
            else
                length = 1 + (endRow - startRow) / rowStride;

            // This mirrors GetRow: in column-major storage a column is contiguous, and in
            // row-major storage neighbouring column entries are stride apart.
            if (elementOrder == MatrixElementOrder.ColumnMajor)
                return new ComplexGeneralVector(length, this.data, offset + startRow + this.stride * column, rowStride);
            else
                return new ComplexGeneralVector(length, this.data, offset + this.stride * startRow + column, this.stride * rowStride);
        }

        /// <summary>
        /// Represents the portion of the matrix indicated by the given start and end rows, the given stride, the given start and end columns and the given column stride.
        /// </summary>
        /// <param name="startRow">The start row.</param>
        /// <param name="endRow">The last row.</param>
        /// <param name="rowStride">The stride of the rows.</param>
        /// <param name="startColumn">The start column.</param>
        /// <param name="endColumn">The last column.</param>
        /// <param name="columnStride">The stride of the columns.</param>
        /// <param name="transposeOperation">Indicates whether to transpose the matrix.</param>
        public override ComplexMatrix GetSubmatrix(int startRow, int endRow, int rowStride, int startColumn, int endColumn, int columnStride, TransposeOperation transposeOperation)
        {
            if (startRow < 0 || startRow >= rowCount)
                ThrowException.ArgumentOutOfRange("startRow");
            if (endRow < 0 || endRow >= rowCount)
                ThrowException.ArgumentOutOfRange("endRow");
            if (startColumn < 0 || startColumn >= columnCount)
                ThrowException.ArgumentOutOfRange("startColumn");
            if (endColumn < 0 || endColumn >= columnCount)
                ThrowException.ArgumentOutOfRange("endColumn");
            // A shared-array view has one stride, between lines, and a step of 1 inside a line.
            // That fits only when the stride along the contiguous direction is 1. Other cases go
            // to the base implementation.
            if (transposeOperation != TransposeOperation.None ||
                (elementOrder == MatrixElementOrder.ColumnMajor && rowStride != 1) ||
                (elementOrder == MatrixElementOrder.RowMajor && columnStride != 1))
                return base.GetSubmatrix(startRow, endRow, rowStride, startColumn, endColumn, columnStride, transposeOperation);
            // Example: a column-major 4x4 matrix with stride 4, rows 1 to 3 and columns 0 to 3
            // with column stride 2. The view is 3x2, starts at offset 1 and has stride 8.
            if (elementOrder == MatrixElementOrder.ColumnMajor)
                return new ComplexGeneralMatrix(1 + (endRow - startRow), 1 + (endColumn - startColumn) / columnStride, data,
                    offset + startRow + stride * startColumn, stride * columnStride, this.elementOrder);
            else
                return new ComplexGeneralMatrix(1 + (endRow - startRow) / rowStride, 1 + (endColumn - startColumn), data,
                    offset + startRow * stride + startColumn, stride * rowStride, this.elementOrder);
        }
        #endregion

        #region Matrix operations
        #region Transpose

        /// <summary>
        /// Returns the transpose of the matrix.
        /// </summary>
        /// <returns></returns>
        public override ComplexMatrix Transpose()
        {
            // No data are copied. Swapping the counts and the order flag reads the same array as
            // the transpose, so writes through the result change this matrix.
            return new ComplexGeneralMatrix(columnCount, rowCount,
                data, offset, stride,
                elementOrder == MatrixElementOrder.ColumnMajor ? MatrixElementOrder.RowMajor : MatrixElementOrder.ColumnMajor);
        }

        #endregion Transpose

        #region Add

        /// <summary>
        /// In-place adds the given matrix to this matrix.
        /// </summary>
        /// <param name="matrix">The matrix to add.</param>
        /// <returns>The matrix itself.</returns>
        public ComplexGeneralMatrix Add(ComplexMatrix matrix)
        {
            // The matrix argument is not copied first. If it is this matrix or a view sharing its
            // array, entries it still has to read may already have been changed.
            return Add(DoubleComplex.One, matrix);
        }

        /// <summary>
        /// In-place adds the given matrix pre-multiplied by the given factor to this matrix.
        /// </summary>
        /// <param name="factor">The factor to pre-multiply the given matrix by.</param>
        /// <param name="matrix">The matrix to add.</param>
        /// <returns>The matrix itself.</returns>
        public ComplexGeneralMatrix Add(DoubleComplex factor, ComplexMatrix matrix)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");
            if (matrix.rowCount != rowCount)
                throw Matrix.RowMismatchException("matrix");
            if (matrix.columnCount != columnCount)
                throw Matrix.ColumnMismatchException("matrix");

            // The columns of both matrices are walked together. The dimension checks above make
            // both enumerations end at the same point.
            System.Collections.IEnumerator e1 = Columns.GetEnumerator();
            System.Collections.IEnumerator e2 = matrix.Columns.GetEnumerator();
            ComplexGeneralMatrix gm = matrix as ComplexGeneralMatrix;

            if (gm != null)
            {
                while (e1.MoveNext() && e2.MoveNext())
                {
                    ComplexGeneralVector v1 = (ComplexGeneralVector)e1.Current;
                    ComplexGeneralVector v2 = (ComplexGeneralVector)e2.Current;
                    // Zaxpy computes v1 += factor * v2 on the raw storage of each column pair,
                    // using each column's own offset and stride.
                    ComplexKernel.Level1.Zaxpy(v2.length, factor, v2.data, v2.offset, v2.stride, v1.data, v1.offset, v1.stride);
                }
            }
            else
            {
                while (e1.MoveNext() && e2.MoveNext())
                {
                    ComplexGeneralVector v3 = (ComplexGeneralVector)e1.Current;
                    ComplexGeneralVector v4 = (ComplexGeneralVector)e2.Current;
                    // Each column is cast to ComplexGeneralVector on this branch as well, so the
                    // other matrix's column enumerator has to yield that type.
                    v3.Add(factor, v4);
                }
            }
            return this;
        }

        /// <summary>
        /// In-place adds the product of the given left and right factors to this matrix.
        /// </summary>
        /// <param name="matrix1">The left factor.</param>
        /// <param name="matrix2">The right factor.</param>
        public ComplexGeneralMatrix AddProduct(ComplexGeneralMatrix matrix1, ComplexGeneralMatrix matrix2)
        {
            return AddProduct(DoubleComplex.One, matrix1, matrix2);
        }

        /// <summary>
        /// In-place adds the product of the given left and right factors to this matrix.
        /// </summary>
        /// <param name="factor">A scalar by which the matrix product is pre-multiplied.</param>
        /// <param name="matrix1">The left factor.</param>
        /// <param name="matrix2">The right factor.</param>
        public ComplexGeneralMatrix AddProduct(DoubleComplex factor, ComplexGeneralMatrix matrix1, ComplexGeneralMatrix matrix2)
        {
            if (matrix1 == null)
                ThrowException.ArgumentNull("matrix1");
            if (matrix2 == null)
                ThrowException.ArgumentNull("matrix2");

            // Shape rule: matrix1 is rowCount by k, and matrix2 is k by columnCount.
            if (matrix1.rowCount != rowCount)
                throw Matrix.RowMismatchException("matrix1");
            if (matrix2.columnCount != columnCount)
                throw Matrix.ColumnMismatchException("matrix2");
            if (matrix1.columnCount != matrix2.rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "matrix2", DimensionType.Column, "matrix1");

            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // A row-major operand read as column-major is its transpose, so it is passed to
                // the kernel with the Transpose flag to undo that.
                TransposeOperation op1 = matrix1.elementOrder == MatrixElementOrder.ColumnMajor
                    ? TransposeOperation.None : TransposeOperation.Transpose;
                TransposeOperation op2 = matrix2.elementOrder == MatrixElementOrder.ColumnMajor
                    ? TransposeOperation.None : TransposeOperation.Transpose;

                // The scale of the existing contents is One, so the product is added to them
                // rather than replacing them.
                ComplexKernel.Level3.Zgemm(op1, op2, rowCount, columnCount, matrix1.columnCount,
                    factor, matrix1.data, matrix1.offset, matrix1.stride, matrix2.data, matrix2.offset, matrix2.stride,
                    DoubleComplex.One, this.data, this.offset, this.stride);
            }
            else
            {
                // A row-major result is the column-major storage of its transpose, and (A B)^T =
                // B^T A^T. So the operands are passed in swapped order, and each operand is marked
                // None when it is already row-major.
                TransposeOperation op1 = matrix1.elementOrder == MatrixElementOrder.RowMajor
                    ? TransposeOperation.None : TransposeOperation.Transpose;
                TransposeOperation op2 = matrix2.elementOrder == MatrixElementOrder.RowMajor
                    ? TransposeOperation.None : TransposeOperation.Transpose;

                ComplexKernel.Level3.Zgemm(op2, op1, columnCount, rowCount, matrix1.columnCount,
                    factor, matrix2.data, matrix2.offset, matrix2.stride, matrix1.data, matrix1.offset, matrix1.stride,
                    DoubleComplex.One, this.data, this.offset, this.stride);
            }
            return this;
        }

        /// <summary>
        /// In-place subtracts the product of the given left and right factors to this matrix.
        /// </summary>
        /// <param name="matrix1">The left factor.</param>
        /// <param name="matrix2">The right factor.</param>
        public ComplexGeneralMatrix SubtractProduct(ComplexGeneralMatrix matrix1, ComplexGeneralMatrix matrix2)
        {
            // Subtraction is addition with a scale of -1.
            return AddProduct(-DoubleComplex.One, matrix1, matrix2);
        }

        /// <summary>
        /// In-place adds the scaled conjugate outer product of the two given vectors to this matrix.
        /// </summary>
        /// <param name="factor">The scalar by which the conjugate outer product is to be pre-multiplied.</param>
        /// <param name="vector1">The left vector.</param>
        /// <param name="vector2">The right vector.</param>
        /// <returns></returns>
        public ComplexGeneralMatrix AddConjugateOuterProduct(DoubleComplex factor, ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");

            // Shape rule: vector1 gives the rows and vector2 gives the columns.
            if (vector1.length != rowCount)
                throw new DimensionMismatchException(DimensionType.Length, "vector1", DimensionType.Row);
            if (vector2.length != columnCount)
                throw new DimensionMismatchException(DimensionType.Length, "vector2", DimensionType.Column);
            // A zero factor leaves the matrix unchanged, so the kernel call and the loop are
            // skipped.
            if (factor == 0)
                return this;

            IComplexStorage vector1Storage = vector1 as IComplexStorage;
            IComplexStorage vector2Storage = vector2 as IComplexStorage;

            if (vector1Storage != null && vector2Storage != null)
            {
                // For a band vector with unit Valued, only the entries from startIndex to endIndex
                // take part. The update is limited to that block, so the matrix offset is moved by
                // startIndex1 rows and startIndex2 columns.
                int startIndex1 = 0;
                int endIndex1 = vector1.Length;
                ComplexBandVector bandVector = vector1 as ComplexBandVector;
                if (bandVector != null && bandVector.unit == Unit.Valued)
                {
                    startIndex1 = bandVector.startIndex;
                    endIndex1 = bandVector.endIndex;
                }
                int startIndex2 = 0;
                int endIndex2 = vector2.Length;
                bandVector = vector2 as ComplexBandVector;
                if (bandVector != null && bandVector.unit == Unit.Valued)
                {
                    startIndex2 = bandVector.startIndex;
                    endIndex2 = bandVector.endIndex;
                }

                // Zgerc adds factor * x * conj(y)^T to a column-major block. vector2 is passed as
                // y, so it is the conjugated one.
                if (elementOrder == MatrixElementOrder.ColumnMajor)
                {
                    ComplexKernel.Level2.Zgerc(endIndex1 - startIndex1, endIndex2 - startIndex2,
                                            factor,
                                            vector1Storage.StorageArray, vector1Storage.StorageOffset,
                                            vector1Storage.StorageIncrement,
                                            vector2Storage.StorageArray, vector2Storage.StorageOffset,
                                            vector2Storage.StorageIncrement,
                                            this.data, this.offset + startIndex1 + startIndex2 * stride, this.stride);
                }
                else
                {
                    // For row-major storage the block is the transpose in column-major terms. The
                    // vectors swap roles, so a conjugated copy of vector2 is used with the
                    // unconjugated update on this path.
                    DoubleComplex[] conjugate2 = new DoubleComplex[endIndex2 - startIndex2];
                    for (int k = 0; k < conjugate2.Length; k++)
                        conjugate2[k] = vector2[startIndex2 + k].Conjugate();
                    ComplexKernel.Level2.Zgeru(endIndex2 - startIndex2, endIndex1 - startIndex1,
                                            factor,
                                            conjugate2, 0, 1,
                                            vector1Storage.StorageArray, vector1Storage.StorageOffset,
                                            vector1Storage.StorageIncrement,
                                            this.data, this.offset + startIndex2 + startIndex1 * stride, this.stride);
                }
            }
            else
            {
                // Fallback for vectors without raw storage. Column j receives conj(vector2[j]) *
                // vector1, so on this path vector2 is the conjugated one.
                int i = 0;
                foreach (ComplexGeneralVector v in Columns)
                    v.Add(vector2[i++].Conjugate(), vector1);
            }
            return this;
        }

        /// <summary>
        /// In-place adds the conjugate outer product of the given vector to this matrix.
        /// </summary>
        /// <param name="vector">The vector.</param>
        /// <returns>The matrix itself.</returns>
        public ComplexGeneralMatrix AddConjugateOuterProduct(ComplexVector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");
            // With the same vector on both sides, the matrix must be square, with rowCount equal
            // to columnCount equal to the vector length.
            return AddConjugateOuterProduct(DoubleComplex.One, vector, vector);
        }

        /// <summary>
        /// In-place adds the scaled conjugate outer product of the given vector to this matrix.
        /// </summary>
        /// <param name="factor">The scaling factor.</param>
        /// <param name="vector">The vector.</param>
        /// <returns>The matrix itself.</returns>
        public ComplexGeneralMatrix AddConjugateOuterProduct(DoubleComplex factor, ComplexVector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");
            return AddConjugateOuterProduct(factor, vector, vector);
        }

        /// <summary>
        /// In-place adds the outer product of the given vector to this matrix.
        /// </summary>
        /// <param name="vector">The vector.</param>
        /// <returns>The matrix itself.</returns>
        public ComplexGeneralMatrix AddOuterProduct(ComplexVector vector)
        {
            // This is the unconjugated form, so the result is v v^T and not v v^H.
            return AddOuterProduct(DoubleComplex.One, vector, vector);
        }

        /// <summary>
        /// In-place adds the scaled outer product of the two given vectors to this matrix.
        /// </summary>
        /// <param name="factor">The scalar by which the outer product is to be pre-multiplied.</param>
        /// <param name="vector1">The left vector.</param>
        /// <param name="vector2">The right vector.</param>
        /// <returns></returns>
        public ComplexGeneralMatrix AddOuterProduct(DoubleComplex factor, ComplexVector vector1, ComplexVector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");

            if (vector1.length != rowCount)
                throw new DimensionMismatchException(DimensionType.Length, "vector1", DimensionType.Row);
            if (vector2.length != columnCount)
                throw new DimensionMismatchException(DimensionType.Length, "vector2", DimensionType.Column);
            if (factor == 0)
                return this;

            IComplexStorage vector1Storage = vector1 as IComplexStorage;
            IComplexStorage vector2Storage = vector2 as IComplexStorage;

            if (vector1Storage != null && vector2Storage != null)
            {
                int startIndex1 = 0;
                int endIndex1 = vector1.Length;
                ComplexBandVector bandVector = vector1 as ComplexBandVector;
                if (bandVector != null && bandVector.unit == Unit.Valued)
                {
                    startIndex1 = bandVector.startIndex;
                    endIndex1 = bandVector.endIndex;
                }
                int startIndex2 = 0;
                int endIndex2 = vector2.Length;
                bandVector = vector2 as ComplexBandVector;
                if (bandVector != null && bandVector.unit == Unit.Valued)
                {
                    startIndex2 = bandVector.startIndex;
                    endIndex2 = bandVector.endIndex;
                }

                if (elementOrder == MatrixElementOrder.ColumnMajor)
                {
                    // Zgeru is the unconjugated form of Zgerc, and the same block offset rules
                    // apply.
                    ComplexKernel.Level2.Zgeru(endIndex1 - startIndex1, endIndex2 - startIndex2,
                                            factor,
                                            vector1Storage.StorageArray, vector1Storage.StorageOffset,
                                            vector1Storage.StorageIncrement,
                                            vector2Storage.StorageArray, vector2Storage.StorageOffset,
                                            vector2Storage.StorageIncrement,
                                            this.data, this.offset + startIndex1 + startIndex2 * stride, this.stride);
                }
                else
                {
                    // For row-major storage the vectors swap roles, as in the conjugated form.
                    ComplexKernel.Level2.Zgeru(endIndex2 - startIndex2, endIndex1 - startIndex1,
                                            factor,
                                            vector2Storage.StorageArray, vector2Storage.StorageOffset,
                                            vector2Storage.StorageIncrement,
                                            vector1Storage.StorageArray, vector1Storage.StorageOffset,
                                            vector1Storage.StorageIncrement,
                                            this.data, this.offset + startIndex2 + startIndex1 * stride, this.stride);
                }
            }
            else
            {
                // Column j receives vector2[j] * vector1, with no conjugation.
                int i = 0;
                foreach (ComplexGeneralVector v in Columns)
                    v.Add(vector2[i++], vector1);
            }
            return this;
        }

        /// <summary>
        /// In-place adds the scaled outer product of the given vector to this matrix.
        /// </summary>
        /// <param name="factor">The scaling factor.</param>
        /// <param name="vector">The vector.</param>
        /// <returns>The matrix itself.</returns>
        public ComplexGeneralMatrix AddOuterProduct(DoubleComplex factor, ComplexVector vector)
        {
            // This returns before the null check in the method it calls, so a null vector with a
            // zero factor does not throw.
            if (factor == 0)
                return this;
            return AddOuterProduct(factor, vector, vector);
        }
        #endregion Add

        #region Multiply

        /// <summary>
        /// Pre-multiplies the matrix with the given matrix in place.
        /// </summary>
        /// <param name="matrix">The matrix to pre-multiply this matrix with.</param>
        /// <returns>The matrix itself.</returns>
        public ComplexGeneralMatrix PreMultiply(ComplexMatrix matrix)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");
            // Only a square matrix of the same size as this matrix's row count is accepted, so the
            // product has the same shape and fits in place.
            if (matrix.columnCount != rowCount)
                throw new Extreme.Mathematics.DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
            if (matrix.rowCount != rowCount)
                throw new Extreme.Mathematics.DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Row);
            // Each result column depends on the whole old column. It is built in v and copied
            // back, so the entries of c being read are not overwritten during the product.
            ComplexGeneralVector v = new ComplexGeneralVector(rowCount);
            foreach (ComplexGeneralVector c in Columns)
            {
                matrix.AddProductToVector(DoubleComplex.One, c, TransposeOperation.None, DoubleComplex.Zero, v);
                v.CopyTo(c);
            }
            return this;
        }

        /// <summary>
        /// Multiplies the matrix with the given matrix in place.
        /// </summary>
        /// <param name="matrix">The matrix to post-multiply this matrix with.</param>
        /// <returns>The matrix itself.</returns>
        public ComplexGeneralMatrix Multiply(ComplexMatrix matrix)
        {
            // The other matrix must be square with size columnCount, so the product keeps this
            // matrix's shape.
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");
            if (columnCount != matrix.rowCount)
                throw new Extreme.Mathematics.DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
            if (matrix.columnCount != columnCount)
                throw new Extreme.Mathematics.DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Column);
            ComplexGeneralVector v = new ComplexGeneralVector(columnCount);
            // The new row is the old row times the matrix, computed as M^T r into v and then
            // copied back. This avoids overwriting the row while it is still being read.
            foreach (ComplexGeneralVector r in Rows)
            {
                matrix.AddProductToVector(DoubleComplex.One, r, TransposeOperation.Transpose, DoubleComplex.Zero, v);
                v.CopyTo(r);
            }
            return this;
        }

        /// <summary>
        /// Adds two matrices.
        /// </summary>
        /// <param name="matrix1">The first matrix.</param>
        /// <param name="matrix2">The second matrix.</param>
        /// <returns>The sum of the two matrices.</returns>
        public static ComplexGeneralMatrix Add(ComplexGeneralMatrix matrix1, ComplexGeneralMatrix matrix2)
        {
            if (matrix1 == null)
                ThrowException.ArgumentNull("matrix1");
            if (matrix2 == null)
                ThrowException.ArgumentNull("matrix2");
            if (matrix1.rowCount != matrix2.rowCount)
                throw Matrix.RowMismatchException("matrix1", "matrix2");
            if (matrix1.columnCount != matrix2.columnCount)
                throw Matrix.ColumnMismatchException("matrix1", "matrix2");

            // The result is a new column-major matrix.
            var resultMatrix = new ComplexGeneralMatrix(matrix1.rowCount, matrix2.columnCount);
            return Add(matrix1, DoubleComplex.One, matrix2, resultMatrix);
        }

        /// <summary>
        /// Adds a matrix and a scaled matrix and stores the sum in the given result matrix.
        /// </summary>
        /// <param name="matrix1">The first matrix.</param>
        /// <param name="factor">The factor to multiply the second matrix by.</param>
        /// <param name="matrix2">The second matrix.</param>
        /// <param name="resultMatrix">The result matrix.</param>
        /// <returns>The <paramref name="resultMatrix">result matrix</paramref>.</returns>
        public static ComplexGeneralMatrix Add(ComplexGeneralMatrix matrix1, DoubleComplex factor,
            ComplexGeneralMatrix matrix2, ComplexGeneralMatrix resultMatrix)
        {
            if (matrix1 == null)
                ThrowException.ArgumentNull("matrix1");
            if (matrix2 == null)
                ThrowException.ArgumentNull("matrix2");
            if (resultMatrix == null)
                ThrowException.ArgumentNull("resultMatrix");
            if (matrix1.rowCount != matrix2.rowCount)
                throw Matrix.RowMismatchException("matrix1", "matrix2");
            if (matrix1.columnCount != matrix2.columnCount)
                throw Matrix.ColumnMismatchException("matrix1", "matrix2");
            if (matrix1.rowCount != resultMatrix.rowCount)
                throw Matrix.RowMismatchException("resultMatrix", "matrix1");
            if (matrix1.columnCount != resultMatrix.columnCount)
                throw Matrix.ColumnMismatchException("resultMatrix", "matrix1");

            // The cast assumes that Columns of a ComplexGeneralMatrix enumerates with this struct
            // type. The enumerators are advanced by hand, in step with the result's columns.
            ComplexGeneralMatrixColumnEnumerator e1 = (ComplexGeneralMatrixColumnEnumerator)matrix1.Columns.GetEnumerator();
            ComplexGeneralMatrixColumnEnumerator e2 = (ComplexGeneralMatrixColumnEnumerator)matrix2.Columns.GetEnumerator();

            foreach (ComplexGeneralVector c in resultMatrix.Columns)
            {
                e1.MoveNext();
                e2.MoveNext();
                ComplexGeneralVector v1 = e1.Current;
                ComplexGeneralVector v2 = e2.Current;
                // The result may share an array with an operand. Whether that gives the right sum
                // depends on how AddInternal reads and writes.
                ComplexGeneralVector.AddInternal(v1, factor, v2, c);
            }

            return resultMatrix;
        }

        /// <summary>
        /// Subtracts one matrix from another.
        /// </summary>
        /// <param name="matrix1">The matrix to subtract from.</param>
        /// <param name="matrix2">The matrix to subtract.</param>
        /// <returns>The difference of the two matrices.</returns>
        public static ComplexGeneralMatrix Subtract(ComplexGeneralMatrix matrix1, ComplexGeneralMatrix matrix2)
        {
            if (matrix1 == null)
                ThrowException.ArgumentNull("matrix1");
            if (matrix2 == null)
                ThrowException.ArgumentNull("matrix2");
            if (matrix1.rowCount != matrix2.rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "matrix2", DimensionType.Column, "matrix1");
            if (matrix1.columnCount != matrix2.columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "matrix2", DimensionType.Column, "matrix1");
            // The result is a new column-major matrix filled with matrix1 - matrix2.
            var resultMatrix = new ComplexGeneralMatrix(matrix1.rowCount, matrix2.columnCount);
            return Add(matrix1, -DoubleComplex.One, matrix2, resultMatrix);
        }

        /// <summary>
        /// Subtracts one matrix from another and stores the difference in the given result matrix.
        /// </summary>
        /// <param name="matrix1">The matrix to subtract from.</param>
        /// <param name="matrix2">The matrix to subtract.</param>
        /// <param name="resultMatrix">The result matrix.</param>
        /// <returns>The <paramref name="resultMatrix">result matrix</paramref>.</returns>
        public static ComplexGeneralMatrix Subtract(ComplexGeneralMatrix matrix1, ComplexGeneralMatrix matrix2, ComplexGeneralMatrix resultMatrix)
        {
            // The checks are left to Add. Its exception messages name the arguments in terms of
            // addition.
            return Add(matrix1, -DoubleComplex.One, matrix2, resultMatrix);
        }

        /// <summary>
        /// Adds the product of this matrix and the given vector to the given result vector.
        /// </summary>
        /// <param name="alpha">The factor to multiply the matrix-vector product by.</param>
        /// <param name="vector">The vector to multiply this matrix by.</param>
        /// <param name="trans">The transpose operation to apply to this matrix.</param>
        /// <param name="beta">The factor to multiply the result vector by before the addition.</param>
        /// <param name="resultVector">The result vector.</param>
        /// <returns>The <paramref name="resultVector">result vector</paramref>.</returns>
        public override ComplexGeneralVector AddProductToVector(DoubleComplex alpha, ComplexVector vector, TransposeOperation trans, DoubleComplex beta, ComplexGeneralVector resultVector)
        {
            if (resultVector == null)
                ThrowException.ArgumentNull("resultVector");
            if (vector == null)
                ThrowException.ArgumentNull("vector");

            ComplexGeneralVector gv = vector as ComplexGeneralVector;
            if (null != gv)
            {
                // Shape rule: the untransposed product needs vector length = columnCount and
                // result length = rowCount. The transposed form swaps them.
                if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
                {
                    if (vector.length != this.columnCount)
                        throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);
                    if (resultVector.length != this.rowCount)
                        throw new DimensionMismatchException(DimensionType.Length, "resultVector", DimensionType.Row);
                    // The kernel sees the storage as column-major. A row-major matrix looks like
                    // its transpose, so the requested operation is flipped for it.
                    if (elementOrder == MatrixElementOrder.ColumnMajor)
                        trans = TransposeOperation.None;
                    else
                        trans = TransposeOperation.Transpose;
                }
                else
                {
                    if (vector.length != this.rowCount)
                        throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Row);
                    if (resultVector.length != this.columnCount)
                        throw new DimensionMismatchException(DimensionType.Length, "resultVector", DimensionType.Column);
                    if (elementOrder == MatrixElementOrder.ColumnMajor)
                        trans = TransposeOperation.Transpose;
                    else
                        trans = TransposeOperation.None;
                }

                if (elementOrder == MatrixElementOrder.ColumnMajor)
                {
                    ComplexKernel.Level2.Zgemv(trans, this.rowCount, this.columnCount,
                        alpha, this.data, offset, stride,
                        gv.data, gv.offset, gv.stride,
                        beta, resultVector.data, resultVector.offset, resultVector.stride);
                }
                else
                {
                    // For row-major storage the column-major view of the array is columnCount by
                    // rowCount, so the counts are passed swapped.
                    ComplexKernel.Level2.Zgemv(trans, this.columnCount, this.rowCount,
                        alpha, this.data, offset, stride,
                        gv.data, gv.offset, gv.stride,
                        beta, resultVector.data, resultVector.offset, resultVector.stride);
                }

                return resultVector;
            }
            else
                return base.AddProductToVector(alpha, vector, trans, beta, resultVector);
        }

        /// <summary>
        /// Multiplies the current matrix with the argument.
        /// </summary>
        /// <param name="side">Indicates on which side the other factor is applied.</param>
        /// <param name="transposeA">The transpose operation to apply to this matrix.</param>
        /// <param name="transposeB">The transpose operation to apply to the other matrix.</param>
        /// <param name="matrix">The other factor.</param>
        /// <returns></returns>
        public override ComplexMatrix Multiply(MatrixOperationSide side, TransposeOperation transposeA, TransposeOperation transposeB, ComplexMatrix matrix)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            ComplexGeneralMatrix other = matrix as ComplexGeneralMatrix;

            if (null == other)
                other = matrix.ToGeneralMatrix();

            if (null != other)
            {
                ComplexGeneralMatrix a = this;
                // For a left-side product, the other matrix is the left factor. The operands and
                // their transpose flags are swapped so that a is always the left factor.
                if (side == MatrixOperationSide.Left)
                {
                    a = other;
                    other = this;
                    TransposeOperation temp = transposeA;
                    transposeA = transposeB;
                    transposeB = temp;
                }

                // rows is the row count of op(a), and rows1 is the inner dimension that op(other)
                // has to match.
                int rows = transposeA == TransposeOperation.None ? a.rowCount : a.columnCount;
                int rows1 = transposeA == TransposeOperation.None ? a.columnCount : a.rowCount;
                int cols;

                if (transposeB == TransposeOperation.None)
                {
                    if (rows1 != other.rowCount)
                        throw new DimensionMismatchException();
                    cols = other.columnCount;
                }
                else
                {
                    if (rows1 != other.columnCount)
                        throw new DimensionMismatchException();
                    cols = other.rowCount;
                }

                // The kernel call passes no order flag, so both operands must be column-major.
                // Row-major inputs are replaced through ToGeneralMatrix before the call.
                if (a.elementOrder == MatrixElementOrder.RowMajor)
                    a = a.ToGeneralMatrix();
                if (other.elementOrder == MatrixElementOrder.RowMajor)
                    other = other.ToGeneralMatrix();
                // The result is a new column-major matrix, so scaling its existing contents by
                // Zero gives the product alone.
                ComplexGeneralMatrix result = new ComplexGeneralMatrix(rows, cols);

                ComplexKernel.Level3.Zgemm(transposeA, transposeB, rows, cols, rows1,
                    DoubleComplex.One, a.data, a.offset, a.stride, other.data, other.offset, other.stride,
                    DoubleComplex.Zero, result.data, result.offset, result.stride);

                return result;
            }
            else
                return matrix.Multiply(side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left,
                    transposeB, transposeA, this);
        }

        /// <summary>
        /// Returns the product of the current matrix with its own conjugate transpose.
        /// </summary>
        /// <returns>The square conjugate of the matrix.</returns>
        public ComplexHermitianMatrix MultiplyByConjugateTranspose()
        {
            // The result is Hermitian, so it is returned in that specialized type.
            return (ComplexHermitianMatrix.FromOuterProduct(this));
        }

        /// <summary>
        /// Multiplies the two given matrices.
        /// </summary>
        /// <param name="matrix1">The matrix to multiply this matrix by.</param>
        /// <param name="matrix2">The matrix by which to multiply.</param>
        /// <returns>The product of the two matrices.</returns>
        public static ComplexGeneralMatrix Multiply(ComplexGeneralMatrix matrix1, ComplexGeneralMatrix matrix2)
        {
            if (matrix1 == null)
                ThrowException.ArgumentNull("matrix1");
            if (matrix2 == null)
                ThrowException.ArgumentNull("matrix2");
            if (matrix1.columnCount != matrix2.rowCount)
                throw new DimensionMismatchException();

            // The result is a new column-major matrix.
            var resultMatrix = new ComplexGeneralMatrix(matrix1.rowCount, matrix2.columnCount);
            return Multiply(matrix1, matrix2, resultMatrix);
        }

        /// <summary>
        /// Multiplies the two given matrices.
        /// </summary>
        /// <param name="matrix1">The matrix to multiply this matrix by.</param>
        /// <param name="matrix2">The matrix by which to multiply.</param>
        /// <param name="resultMatrix">The result matrix.</param>
        /// <returns>The <paramref name="resultMatrix">result matrix</paramref>.</returns>
        public static ComplexGeneralMatrix Multiply(ComplexGeneralMatrix matrix1, ComplexGeneralMatrix matrix2, ComplexGeneralMatrix resultMatrix)
        {
            if (matrix1 == null)
                ThrowException.ArgumentNull("matrix1");
            if (matrix2 == null)
                ThrowException.ArgumentNull("matrix2");
            if (resultMatrix == null)
                ThrowException.ArgumentNull("resultMatrix");
            if (matrix1.rowCount != resultMatrix.rowCount)
                throw Matrix.RowMismatchException("matrix1", "resultMatrix");
            if (matrix2.columnCount != resultMatrix.columnCount)
                throw Matrix.ColumnMismatchException("matrix2", "resultMatrix");
            if (matrix1.columnCount != matrix2.rowCount)
                throw new DimensionMismatchException(DimensionType.Column, "matrix2", DimensionType.Row, "matrix1");

            // The result array must not share storage with either operand, because the kernel
            // writes into it while reading them.
            return MultiplyInternal(matrix1, matrix2, resultMatrix, true);
        }

        internal static ComplexGeneralMatrix MultiplyInternal(ComplexGeneralMatrix matrix1, ComplexGeneralMatrix matrix2, ComplexGeneralMatrix resultMatrix, bool overwrite)
        {
            // beta is the scale applied to the result's existing contents by the kernel. The
            // overwrite flag chooses between One and Zero.
            DoubleComplex beta = overwrite ? DoubleComplex.Zero : DoubleComplex.One;

            // Row-major operands are passed to the kernel as transposes of their column-major
            // view. A row-major result is filled as the transpose of the product.
            TransposeOperation trans1 = matrix1.ElementOrder == MatrixElementOrder.ColumnMajor ? TransposeOperation.None : TransposeOperation.Transpose;
            TransposeOperation trans2 = matrix2.ElementOrder == MatrixElementOrder.ColumnMajor ? TransposeOperation.None : TransposeOperation.Transpose;

            if (resultMatrix.ElementOrder == MatrixElementOrder.RowMajor)
            {
                ComplexKernel.Level3.Zgemm(
                    matrix2.ElementOrder == MatrixElementOrder.RowMajor ? TransposeOperation.None : TransposeOperation.Transpose,
                    matrix1.ElementOrder == MatrixElementOrder.RowMajor ? TransposeOperation.None : TransposeOperation.Transpose,
                    resultMatrix.columnCount, resultMatrix.rowCount, matrix1.columnCount,
                    DoubleComplex.One, matrix2.data, matrix2.offset, matrix2.stride, matrix1.data, matrix1.offset, matrix1.stride,
                    beta, resultMatrix.data, resultMatrix.offset, resultMatrix.stride);
                return resultMatrix;
            }

            ComplexKernel.Level3.Zgemm(trans1, trans2, resultMatrix.rowCount, resultMatrix.columnCount, matrix1.columnCount,
                DoubleComplex.One, matrix1.data, matrix1.offset, matrix1.stride, matrix2.data, matrix2.offset, matrix2.stride,
                beta, resultMatrix.data, resultMatrix.offset, resultMatrix.stride);

            return resultMatrix;
        }

        /// <summary>
        /// Solves a system of linear equations given by this matrix and the given right-hand-side vector.
        /// </summary>
        /// <param name="rightHandSide">The right-hand-side vector.</param>
        /// <param name="overwrite">A boolean value indicating whether the contents of <paramref name="rightHandSide"/> are to be discarded. If this value is <xlink:href="true"/> then the contents of <paramref name="rightHandSide"/> may be destroyed by the operation. If it is <xlink:href="false"/>, then the contents of <paramref name="rightHandSide"/> are guaranteed to be preserved.</param>
        /// <returns></returns>
        public override ComplexGeneralVector Solve(ComplexGeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");
            if (rowCount != columnCount)
                throw Matrix.NotSquareException();
            if (rowCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);

            // A new LU decomposition is built on each call. To solve several systems with the same
            // matrix, keep one decomposition and reuse it.
            ComplexLUDecomposition luDecomposition = new ComplexLUDecomposition(this, false);
            return luDecomposition.Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves a system of linear equations given by this matrix and the given right-hand-side matrix.
        /// </summary>
        /// <param name="rightHandSide">The right-hand-side matrix.</param>
        /// <param name="overwrite">A boolean value indicating whether the contents of <paramref name="rightHandSide"/> are to be discarded. If this value is <xlink:href="true"/> then the contents of <paramref name="rightHandSide"/> may be destroyed by the operation. If it is <xlink:href="false"/>, then the contents of <paramref name="rightHandSide"/> are guaranteed to be preserved.</param>
        /// <returns></returns>
        public override ComplexGeneralMatrix Solve(ComplexGeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");
            if (rowCount != columnCount)
                throw Matrix.NotSquareException();
            if (rowCount != rightHandSide.rowCount)
                throw Matrix.RowMismatchException("rightHandSide");

            ComplexLUDecomposition luDecomposition = new ComplexLUDecomposition(this, false);
            return luDecomposition.Solve(rightHandSide, overwrite);
        }
        #endregion Multiply
        #endregion Matrix operations

        #region ISerializable Members
        /// <summary>
        /// Represents a method as required by the ISerializable interface.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                ThrowException.ArgumentNull("info");
            base.GetObjectData(info, context);
            // The components are written densely, not as the raw array. A view therefore stores
            // only its own entries, and offset and stride are not saved.
            DoubleComplex[] components = GetComponents();
            info.AddValue("data", components, components.GetType());
        }
        #endregion

        #region IComplexStorage Members

        /// <summary>
        /// These expose the raw layout to kernels. Callers must apply the offset and stride
        /// themselves and take the element order into account.
        /// </summary>
        DoubleComplex[] IComplexStorage.StorageArray
        {
            get { return data; }
        }

        int IComplexStorage.StorageOffset
        {
            get { return offset; }
        }

        int IComplexStorage.StorageIncrement
        {
            get { return stride; }
        }
        #endregion

        #region ICloneable Members

        object System.ICloneable.Clone()
        {
            // The clone gets new storage through ToGeneralMatrix, not a view that shares this
            // array.
            return ToGeneralMatrix();
        }
        #endregion

        /// <summary>
        /// There is one vector object for the whole enumeration. Each step moves its offset, so a
        /// Current value kept from an earlier step now shows the new row.
        /// </summary>
        struct ComplexGeneralMatrixRowEnumerator : System.Collections.Generic.IEnumerator<ComplexVector>, System.Collections.Generic.IEnumerator<ComplexGeneralVector>
        {
            ComplexGeneralMatrix matrix;
            ComplexGeneralVector current;
            int row;
            int stride;

            public ComplexGeneralMatrixRowEnumerator(ComplexGeneralMatrix m)
            {
                matrix = m;
                // GetRow(0) throws on a matrix with no rows, so Rows cannot be enumerated on an
                // empty matrix.
                current = (ComplexGeneralVector)m.GetRow(0);
                row = -1;
                // Neighbouring rows start 1 apart in column-major storage and stride apart in
                // row-major storage.
                stride = matrix.ElementOrder == MatrixElementOrder.ColumnMajor ? 1 : matrix.stride;
                // The start is one step before the first row, so the first MoveNext lands on
                // matrix.offset.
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
                // The end is detected by equality only, so this returns false once, on the call
                // that reaches rowCount.
                if (row == matrix.rowCount)
                    return false;
                current.offset += stride;
                return true;
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            public ComplexGeneralVector Current
            {
                get
                {
                    // Current is valid only after MoveNext has returned true.
                    if (row < 0)
                        throw Messages.EnumNotStartedException();
                    if (row >= matrix.rowCount)
                        throw Messages.EnumFinishedException();
                    return current;
                }
            }

            ComplexVector System.Collections.Generic.IEnumerator<ComplexVector>.Current
            {
                get { return Current; }
            }

            public void Dispose()
            {
            }
        }

        struct ComplexGeneralMatrixColumnEnumerator : System.Collections.Generic.IEnumerator<ComplexVector>, System.Collections.Generic.IEnumerator<ComplexGeneralVector>
        {
            ComplexGeneralMatrix matrix;
            ComplexGeneralVector current;
            int column;
            int stride;

            public ComplexGeneralMatrixColumnEnumerator(ComplexGeneralMatrix m)
            {
                matrix = m;
                // GetColumn(0) throws on a matrix with no columns.
                current = (ComplexGeneralVector)m.GetColumn(0);
                column = -1;
                // Neighbouring columns start stride apart in column-major storage and 1 apart in
                // row-major storage.
                stride = matrix.ElementOrder == MatrixElementOrder.ColumnMajor ? m.stride : 1;
                // The start is one step before the first column, so the first MoveNext lands on
                // matrix.offset.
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
                // The >= test keeps returning false on every call after the end.
                if (column >= matrix.columnCount)
                    return false;
                current.offset += stride;
                return true;
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }

            public ComplexGeneralVector Current
            {
                get
                {
                    if (column < 0)
                        throw Messages.EnumNotStartedException();
                    if (column >= matrix.columnCount)
                        throw Messages.EnumFinishedException();
                    return current;
                }
            }

            ComplexVector System.Collections.Generic.IEnumerator<ComplexVector>.Current
            {
                get { return Current; }
            }

            public void Dispose()
            {
            }
        }
    }
}
