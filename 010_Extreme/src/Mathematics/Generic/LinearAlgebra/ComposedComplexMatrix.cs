using Extreme.Mathematics.LinearAlgebra;
using System;
using System.Runtime.Serialization;
using System.Security;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    /// <summary>
    /// A matrix whose elements are formed from the real and imaginary part of the
    /// corresponding elements of a specified matrix.
    /// </summary>
    [Serializable]
    public sealed class ComposedComplexMatrix<T> : Matrix<Complex<T>>,
        ICloneable, ISerializable {

        /// <summary>
        /// Initializes a new instance of the <see cref="ComposedComplexMatrix{T}"/> class given
        /// matrices of the real and imaginary parts.
        /// </summary>
        /// <param name="realPart">A matrix of the real parts of the elements.</param>
        /// <param name="imaginaryPart">A matrix of the imaginary parts of the elements,
        /// or <see langword="null"/> if all elements are real.</param>
        public ComposedComplexMatrix(Matrix<T> realPart, Matrix<T> imaginaryPart)
            : base(0, 0, ArrayAttributes.Default | ArrayAttributes.Full) {
            if (realPart == null)
                throw new ArgumentNullException("realPart");
            // A null imaginary part means the matrix is purely real; any other imaginary part must
            // match the real part in both dimensions.
            if (imaginaryPart != null) {
                if (realPart.RowCount != imaginaryPart.RowCount || realPart.ColumnCount != imaginaryPart.ColumnCount)
                    throw new DimensionMismatchException("realPart", "imaginaryPart");
            }

            re = realPart;
            im = imaginaryPart;
            SetDimensions(realPart.RowCount, realPart.ColumnCount);

            // The structure (triangular and so on) is kept only when both parts share it;
            // otherwise the matrix is treated as general.
            if (im != null && im.Structure != re.Structure)
                Attributes = ArrayAttributes.FromStructure(MatrixStructure.General);
            else
                Attributes = ArrayAttributes.FromStructure(re.Structure);
        }

        #region Serialization support
        /// <summary>
        /// Initializes a new instance of the <see cref="ComposedComplexMatrix{T}"/> class
        /// using the specified <paramref name="info"/>.
        /// </summary>
        /// <param name="info">A <see cref="SerializationInfo"/> object containing the
        /// information required to deserialize the matrix.</param>
        /// <param name="context">A <see cref="StreamingContext"/> structure containing
        /// the serialization stream associated with the matrix.</param>
        private ComposedComplexMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context) {
            if (info == null)
                throw new ArgumentNullException("info");

            // These keys must match the names written in GetObjectData.
            re = (Matrix<T>)info.GetValue("realPart", typeof(Matrix<T>));
            im = (Matrix<T>)info.GetValue("imaginaryPart", typeof(Matrix<T>));
        }
        #endregion

        #region Matrix<Complex<T>> methods
        #region Structural queries
        /// <summary>
        /// Determines whether the specified element can be set.
        /// </summary>
        /// <param name="row">The zero based index of the row.</param>
        /// <param name="column">The zero based index of the column.</param>
        /// <returns>
        ///   <see langword="true"/> if the specified element can be set; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool IsElementWritable(int row, int column) {
            if (row < 0 || row >= RowCount)
                throw new ArgumentOutOfRangeException("row");
            if (column < 0 || column >= ColumnCount)
                throw new ArgumentOutOfRangeException("column");

            // An element is writable only if both parts are writable at that position.
            return re.IsElementWritable(row, column)
                && (im == null || im.IsElementWritable(row, column));
        }

        /// <summary>
        /// Gets the value of the element at the specified position.
        /// </summary>
        /// <param name="row">A value that specifies the element's zero-based row index.</param>
        /// <param name="column">A value that specifies the element's zero-based column index.</param>
        /// <returns>The element at the requested position.</returns>
        public override Complex<T> GetValue(int row, int column) {
            var a = re.GetValue(row, column);
            if (im == null)
                return new Complex<T>(a);
            else
                return new Complex<T>(a, im.GetValue(row, column));
        }

        /// <summary>
        /// Sets the value of the element at the specified position.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <param name="row">A value that specifies the element's zero-based row index.</param>
        /// <param name="column">A value that specifies the element's zero-based column index.</param>
        public override void SetValue(Complex<T> value, int row, int column) {
            if (im == null) {
                // With no imaginary storage, only real values can be stored; a value with a
                // nonzero imaginary part throws instead of being silently truncated.
                if (!value.IsReal)
                    throw new ComponentReadOnlyException();
                re.SetValue(value.Re, row, column);
            }
            else {
                re.SetValue(value.Re, row, column);
                im.SetValue(value.Im, row, column);
            }
        }

        /// <summary>
        /// Gets the specified diagonal of the current matrix as a vector.
        /// </summary>
        /// <param name="index">Zero specifies the primary diagonal, positive values specify diagonals below the
        /// primary, and negative value specify diagonals above the primary.</param>
        /// <param name="intent">A value that specifies whether the vector will be used read-only or
        /// will be written to.</param>
        public override Vector<Complex<T>> GetDiagonal(int index, Intent intent) {
            if (im == null)
                return new ComposedComplexVector<T>(re.GetDiagonal(index), null);
            else
                return new ComposedComplexVector<T>(re.GetDiagonal(index), im.GetDiagonal(index));
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is sparse.
        /// </summary>
        /// <value><see langword="true" /> if the matrix is sparse; otherwise, <see langword="false" />.</value>
        public override bool IsSparse {
            get {
                return re.IsSparse && (im == null || im.IsSparse);
            }
        }

        /// <summary>
        /// Ensures that all elements of the matrix are writable.
        /// </summary>
        public override void CloneData() {
            re.CloneData();
            if (im != null)
                im.CloneData();
        }
        #endregion

        #region Selecting parts of the matrix
        /// <summary>
        /// Gets the specified row or a part to the row of the matrix.
        /// </summary>
        /// <param name="row">The index of the row.</param>
        /// <param name="startColumn">The first column index of the subvector to get.</param>
        /// <param name="endColumn">The last column index of the subvector to get.</param>
        /// <param name="columnStride">The stride to use.</param>
        /// <param name="intent">A value that indicates whether the return value will be
        /// used read-only or will be written.</param>
        /// <returns>A <see cref="Vector{T}"/> that will represent
        /// the row or a part thereof.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="row"/> is less than zero or greater than the row count.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="startColumn"/> is less than zero or greater than the column count.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="endColumn"/> is less than zero or greater than the column count.
        /// </exception>
        public override Vector<Complex<T>> GetRow(int row,
            int startColumn, int endColumn, int columnStride,
            Intent intent) {
            if (row < 0 || row >= RowCount)
                throw new ArgumentOutOfRangeException("row");
            if (startColumn < 0 || startColumn >= ColumnCount)
                throw new ArgumentOutOfRangeException("startColumn");
            if (endColumn < 0 || endColumn >= ColumnCount)
                throw new ArgumentOutOfRangeException("endColumn");

            var rePart = re.GetRow(row, startColumn, endColumn, columnStride, intent);
            if (im == null)
                return new ComposedComplexVector<T>(rePart, null);
            else {
                return new ComposedComplexVector<T>(rePart, im.GetRow(row, startColumn, endColumn, columnStride, intent));
            }
        }

        /// <summary>
        /// Gets the specified column or a part to the column of the matrix.
        /// </summary>
        /// <param name="column">The index of the column.</param>
        /// <param name="startRow">The first row index of the subvector to get.</param>
        /// <param name="endRow">The last row index of the subvector to get.</param>
        /// <param name="rowStride">The stride to use.</param>
        /// <param name="intent">A value that indicates whether the return value will be
        /// used read-only or will be written.</param>
        /// <returns>A <see cref="Vector{T}"/> that will represent
        /// the column or a part thereof.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="column"/> is less than zero or greater than the column count.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="startRow"/> is less than zero or greater than the row count.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="endRow"/> is less than zero or greater than the row count.
        /// </exception>
        public override Vector<Complex<T>> GetColumn(int column,
            int startRow, int endRow, int rowStride,
            Intent intent) {
            if (column < 0 || column >= ColumnCount)
                throw new ArgumentOutOfRangeException("column");
            if (startRow < 0 || startRow >= RowCount)
                throw new ArgumentOutOfRangeException("startRow");
            if (endRow < 0 || endRow >= RowCount)
                throw new ArgumentOutOfRangeException("endRow");

            var rePart = re.GetColumn(column, startRow, endRow, rowStride, intent);
            if (im == null)
                return new ComposedComplexVector<T>(rePart, null);
            else {
                return new ComposedComplexVector<T>(rePart, im.GetColumn(column, startRow, endRow, rowStride, intent));
            }
        }

        /// <summary>
        /// Gets a part of the matrix.
        /// </summary>
        /// <param name="startRow">The first row index of the submatrix to get.</param>
        /// <param name="endRow">The last row index of the submatrix to get.</param>
        /// <param name="rowStride">The stride to use in the row direction.</param>
        /// <param name="startColumn">The first column index of the submatrix to get.</param>
        /// <param name="endColumn">The last column index of the submatrix to get.</param>
        /// <param name="columnStride">The stride to use in the column direction.</param>
        /// <param name="transposeOperation">An operation to perform on the return part.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="startRow"/> is less than zero or greater than the row count.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="endRow"/> is less than zero or greater than the row count.
        /// </exception>
        public override Matrix<Complex<T>> GetSubmatrix(
            int startRow, int endRow, int rowStride,
            int startColumn, int endColumn, int columnStride,
            TransposeOperation transposeOperation) {
            if (startRow < 0 || startRow >= RowCount)
                throw new ArgumentOutOfRangeException("startRow");
            if (endRow < 0 || endRow >= RowCount)
                throw new ArgumentOutOfRangeException("endRow");
            if (startColumn < 0 || startColumn >= ColumnCount)
                throw new ArgumentOutOfRangeException("startColumn");
            if (endColumn < 0 || endColumn >= ColumnCount)
                throw new ArgumentOutOfRangeException("endColumn");

            var rePart = re.GetSubmatrix(startRow, endRow, rowStride, startColumn, endColumn, columnStride, transposeOperation);
            if (im == null)
                return new ComposedComplexMatrix<T>(rePart, null);
            else {
                var imPart = im.GetSubmatrix(startRow, endRow, rowStride, startColumn, endColumn, columnStride, transposeOperation);
                // The parts return transposed real values. Conjugation is added by negating a
                // cloned imaginary part, so the matrix the parts came from is not changed.
                if (transposeOperation == TransposeOperation.Conjugate || transposeOperation == TransposeOperation.ConjugateTranspose)
                    imPart = imPart.Clone().MultiplyInPlace(Operations<T>.MinusOne);
                return new ComposedComplexMatrix<T>(rePart, imPart);
            }
        }
        #endregion

        #region Converting or exporting
        /// <summary>
        /// Returns the transpose of the matrix.
        /// </summary>
        /// <returns>A matrix holding the transpose.</returns>
        public override Matrix<Complex<T>> Transpose() {
            // This is a plain transpose with no conjugation, so the imaginary part keeps its sign.
            var rePart = re.Transpose();
            if (im == null)
                return new ComposedComplexMatrix<T>(rePart, null);
            else {
                return new ComposedComplexMatrix<T>(rePart, im.Transpose());
            }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Populates a <see cref="SerializationInfo" /> with the data needed to serialize the matrix.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo" /> to populate with data.</param>
        /// <param name="context">The destination <see cref="StreamingContext" /> for this serialization.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="info" /> is <see langword="null" />.
        /// </exception>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null)
                throw new ArgumentNullException("info");

            base.GetObjectData(info, context);
            // Both parts are written as the generic Matrix<T> type; a null imaginary part is
            // stored as null and read back as null.
            info.AddValue("realPart", re, typeof(Matrix<T>));
            info.AddValue("imaginaryPart", im, typeof(Matrix<T>));
        }
        #endregion
        #endregion

        //	ICloneable implementation
        object ICloneable.Clone() {
            // The clone is a dense copy, not a composed matrix, so it no longer shares storage
            // with re and im.
            return ToDenseMatrix();
        }

        #region Fields
        private Matrix<T> re;
        private Matrix<T> im;
        #endregion
    }
}
