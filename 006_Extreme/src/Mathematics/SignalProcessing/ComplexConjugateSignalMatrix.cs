using System;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Complex;
using Extreme.Mathematics;
namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Represents a general, complex matrix that uses conjugate packing when
    /// used for fast Fourier transforms.
    /// </summary>
    public sealed class ComplexConjugateSignalMatrix : ComplexMatrix, IComplexStorage
    {
        internal int stride = 1;
        internal DoubleComplex[] data;
        internal int offset;
        int halfLength;

        /// <summary>
        /// Initializes a new instance of this class with the given dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows in the matrix.</param>
        /// <param name="columnCount">The number of columns in the matrix.</param>
        public ComplexConjugateSignalMatrix(int rowCount, int columnCount)
            : base(rowCount, columnCount)
        {
            // For example, 4 rows by 6 columns store columns 0 to 3, so the array holds 4 * 4 = 16
            // entries instead of 24.
            halfLength = columnCount / 2;
            data = new DoubleComplex[rowCount * (halfLength + 1)];
            stride = rowCount;
        }
        /// <summary>
        /// Shares storage with the given matrix instead of copying it, so writes to either matrix
        /// show up in the other.
        /// </summary>
        internal ComplexConjugateSignalMatrix(int rowCount, int columnCount,
            ComplexGeneralMatrix matrix)
            : base(rowCount, columnCount)
        {
            this.halfLength = columnCount / 2;
            this.data = matrix.data;
            this.offset = matrix.offset;
            this.stride = matrix.stride;
        }
        /// <summary>
        /// Gets the value of a specific matrix element.
        /// </summary>
        /// <param name="row">The row of the element to get.</param>
        /// <param name="column">The column of the element to get.</param>
        /// <returns>The value of matrix[row, column].</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Either of the two input arguments is out of range.
        /// </exception>
        public override DoubleComplex GetValue(int row, int column)
        {
            if (column <= halfLength)
            {
                return this.data[this.offset + row + column * this.stride];
            }
            else
            {
                // Row 0 maps to itself under the mirror, because (R - 0) mod R is 0; the general
                // formula would give row R, which is outside the array.
                if (row == 0)
                {
                    return this.data[this.offset + (this.ColumnCount - column) * this.stride].Conjugate();
                }
                else
                {
                    return this.data[
                        this.offset + (this.RowCount - row) + (this.ColumnCount - column) * this.stride].Conjugate();
                }
            }
        }
        /// <summary>
        /// Sets the value of a specific matrix element.
        /// </summary>
        /// <param name="value">The new value of matrix[row, column].</param>
        /// <param name="row">The row of the element to set.</param>
        /// <param name="column">The column of the element to set.</param>
        public override void SetValue(DoubleComplex value, int row, int column)
        {
            // A value set in a mirrored column is stored as its conjugate in the stored half, so
            // it also changes the matching stored element.
            if (column <= halfLength)
            {
                data[offset + row + column * this.stride] = value;
            }
            else
            {
                if (row == 0)
                {
                    data[this.offset + (this.ColumnCount - column) * this.stride] = value.Conjugate();
                }
                else
                {
                    data[
                        this.offset + (this.RowCount - row) + (this.ColumnCount - column) * this.stride] = value.Conjugate();
                }
            }
        }

        #region Basic arithmetic operations
        /// <summary>
        /// Returns a <see cref="ComplexVector">ComplexVector</see> that represents part of one column of this matrix.
        /// </summary>
        /// <param name="column">The index of the column to get.</param>
        /// <returns>A vector representing the specified column in this matrix.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><c>column</c> is out of range.</exception>
        public override ComplexVector GetColumn(int column, int startRow, int endRow, int rowStride)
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

            int n;
            // For example, rows 2 through 7 with stride 2 give 1 + 5 / 2 = 3 elements, namely rows
            // 2, 4 and 6.
            if (rowStride == 1)
            {
                n = 1 + (endRow - startRow);
            }
            else
            {
                n = 1 + (endRow - startRow) / rowStride;
            }

            // Only stored columns can be returned as a view over the shared array; mirrored
            // columns go through the base class.
            if (column <= halfLength)
            {
                return new ComplexGeneralVector(n, this.data,
                         this.offset + startRow + this.stride * column, rowStride);
            }
            return base.GetColumn(column, startRow, endRow, rowStride);
        }
        #endregion

        /// <summary>
        /// Multiplies this matrix component-wise with another matrix.
        /// </summary>
        /// <param name="matrix">The matrix to multiply this matrix with component-wise.</param>
        public override ComplexMatrix ComponentwiseMultiply(ComplexMatrix matrix)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            if (this.rowCount != matrix.rowCount)
            {
                throw Matrix.RowMismatchException("matrix");
            }
            if (this.columnCount != matrix.columnCount)
            {
                throw Matrix.ColumnMismatchException("matrix");
            }
            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                // Only the stored half is updated; mirrored columns change with it because they
                // are read through the stored half.
                for (int columnIndex = 0; columnIndex < halfLength + 1; columnIndex++)
                {
                    this.SetValue(this.GetValue(rowIndex, columnIndex) * matrix.GetValue(rowIndex, columnIndex), rowIndex, columnIndex);
                }
            }
            return this;
        }
        /// <summary>
        /// Multiplies all elements of this matrix with a specific value.
        /// </summary>
        /// <param name="factor">The value to multiply all elements with.</param>
        public override ComplexMatrix Multiply(DoubleComplex factor)
        {
            if (this.RowCount > 0 && this.ColumnCount > 0)
            {
                // Scales each stored column as one contiguous run of rowCount elements, which
                // relies on the stride equal to the row count that the public constructor sets.
                for (int columnIndex = 0; columnIndex < halfLength + 1; columnIndex++)
                {
                    ComplexKernel.Level1.Zscal(this.rowCount, factor,
                        this.data, this.offset + columnIndex * stride, 1);
                }
            }
            return this;
        }

        /// <summary>
        /// Exposes the packed half-width storage directly; callers must follow the conjugate
        /// packing when they read it.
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
    }
}
