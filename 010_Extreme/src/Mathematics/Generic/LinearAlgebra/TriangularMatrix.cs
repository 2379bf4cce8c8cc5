using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using Extreme.Mathematics.Generic.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Collections;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    /// <summary>
    /// A triangular matrix is a matrix that has all it's non-zero
    /// elements in an upper or lower triangle.
    /// </summary>
    /// <typeparam name="T">The type of component.</typeparam>
    [DebuggerDisplay("{RowCount}x{ColumnCount} {GetType().Name}")]
    [DebuggerTypeProxy(typeof(TriangularMatrix<>.DebuggerProxy))]
    [Serializable()]
    public sealed class TriangularMatrix<T>
        : Matrix<T>,
        ISerializable
    {
        #region Instance variables
        /// <summary>
        /// Holds the stored triangle. When the Transposed storage flag is set, the element at (row,
        /// column) is read from storage[column, row], so every accessor must check that flag before
        /// indexing.
        /// </summary>
        Array2D<T> storage;
        #endregion

        #region Constructors
        [Obsolete("Use the corresponding Matrix<T>.CreateUpper/LowerTriangular() method instead.")]
        public TriangularMatrix(
          MatrixTriangle triangleMode,
          int rowCount
          ) :
            this(triangleMode, rowCount, rowCount, MatrixDiagonal.NonUnitDiagonal)
        { }

        [Obsolete("Use the corresponding Matrix<T>.CreateUpper/LowerTriangular() method instead.")]
        public TriangularMatrix(
          MatrixTriangle triangleMode,
          int rowCount,
          int columnCount
          ) :
            this(triangleMode, rowCount, columnCount, MatrixDiagonal.NonUnitDiagonal)
        { }

        [Obsolete("Use the corresponding Matrix<T>.CreateUpper/LowerTriangular() method instead.")]
        public TriangularMatrix(
          MatrixTriangle triangleMode,
          int rowCount,
          int columnCount,
          MatrixDiagonal diagonal
          ) :
            base(
              rowCount,
              columnCount,
              ArrayAttributes.Default | ArrayAttributes.FromTriangle(triangleMode, diagonal) | ArrayAttributes.FromStorageTriangle(triangleMode)
              )
        {
            storage = new Array2D<T>(rowCount, columnCount);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TriangularMatrix{T}"/> class.
        /// </summary>
        /// <param name="triangleMode">The triangle mode.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="values">The values that should be stored in the newly created matrix.</param>
        [Obsolete("Use the corresponding Matrix<T>.CreateUpper/LowerTriangular() method instead.")]
        public TriangularMatrix(
          MatrixTriangle triangleMode,
          int rowCount,
          int columnCount,
          T[] values,
          MatrixElementOrder order
          ) :
            this(triangleMode, rowCount, columnCount, values, MatrixDiagonal.NonUnitDiagonal, order, false)
        { }

        [Obsolete("Use the corresponding Matrix<T>.CreateUpper/LowerTriangular() method instead.")]
        public TriangularMatrix(
          MatrixTriangle triangleMode,
          int rowCount,
          T[] values
          ) :
            this(triangleMode, rowCount, rowCount, values, MatrixDiagonal.NonUnitDiagonal, MatrixElementOrder.ColumnMajor, false)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TriangularMatrix{T}"/> class.
        /// </summary>
        /// <param name="triangleMode">The triangle mode.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        /// <param name="values">The values that should be stored in the newly created matrix.</param>
        /// <param name="diagonal">Indicates wether the diagonal holds any information or whether all its elements are one.</param>
        /// <param name="order">The memory layout of the matrix.</param>
        /// <param name="reuseComponentArray">Indicates whether the new matrix should directly hold a reference
        /// to the values array. If this value is <b>false</b>, all values passed are
        /// cloned to the new matrix.</param>
        [Obsolete("Use the corresponding Matrix<T>.CreateUpper/LowerTriangular() method instead.")]
        public TriangularMatrix(
          MatrixTriangle triangleMode,
          int rowCount,
          int columnCount,
          T[] values,
          MatrixDiagonal diagonal,
          MatrixElementOrder order,
          bool reuseComponentArray
          ) :
            this(
              triangleMode,
              rowCount,
              columnCount,
              values,
              0,
              order == MatrixElementOrder.ColumnMajor ? rowCount : columnCount,
              diagonal,
              order,
              reuseComponentArray
            )
        {
        }

        internal TriangularMatrix(
          MatrixTriangle triangleMode,
          int rowCount,
          int columnCount,
          T[] values,
          int offset,
          int leadingDimension,
          MatrixDiagonal diagonal,
          MatrixElementOrder order,
          bool reuseComponentArray
          ) :
            base(
              rowCount,
              columnCount,
              ArrayAttributes.Default | ArrayAttributes.FromTriangle(triangleMode, diagonal, order)
              )
        {
            if (object.ReferenceEquals(values, null))
                throw new ArgumentNullException(nameof(values));
            // Wraps the caller's array at the given offset and leading dimension. Nothing is
            // copied here, so the matrix shares the array with whoever passed it in.
            storage = new Array2D<T>(values, offset, leadingDimension);

            // Without reuse, CloneData copies the triangle into new column-major storage owned by
            // this instance. After that, changes to the source array no longer show up in this
            // matrix.
            if (!reuseComponentArray)
                CloneData();
        }
        #endregion

        #region Deserialization constructor
        // Constructor specified by the ISerializable interface.
        private TriangularMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            var values = (T[])info.GetValue("values", typeof(T[]));
            // Uses offset 0 and leading dimension RowCount, so the serialized array is read as
            // dense column-major data with no padding between columns.
            storage = new Array2D<T>(values, 0, RowCount);
        }
        #endregion


        #region Static methods
        // Method for building a triangular matrix from a matrix.
        /// <summary>
        /// Extracts the upper triangle of a matrix and returns it in a new <see cref="TriangularMatrix{T}"/> instance.
        /// </summary>
        /// <param name="matrix">The matrix from which to extract the upper triangular part.</param>
        /// <returns>The upper triangle of the matrix.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is a null reference (<b>Nothing</b> in Visual Basic).
        /// </exception>
        /// <remarks>
        /// <para>
        /// This method returns the upper triangular part of the given matrix. The new matrix is assumed to have a
        /// non-unit diagonal. See the overloaded version of the <see cref="ExtractUpperTriangle"/> method for an option
        /// to specify the diagonal mode.
        /// </para>
        /// </remarks>
        public static TriangularMatrix<T> ExtractUpperTriangle(DenseMatrix<T> matrix)
        {
            return ExtractUpperTriangle(matrix, MatrixDiagonal.NonUnitDiagonal);
        }

        /// <summary>
        /// Extracts the upper triangle of a matrix and returns it in a new <see cref="TriangularMatrix{T}"/> instance.
        /// </summary>
        /// <param name="matrix">The matrix from which to extract the upper triangular part.</param>
        /// <param name="unitDiagonal">Indicates whether the diagonal of the new matrix holds meaningful values or whether all its
        /// elements should be assumed to be one.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is a null reference (<b>Nothing</b> in Visual Basic).
        /// </exception>
        /// <returns>The upper triangle of the matrix.</returns>
        public static TriangularMatrix<T> ExtractUpperTriangle(DenseMatrix<T> matrix, MatrixDiagonal unitDiagonal)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            // We use the matrix array directly, because that saves linear copying time.
            var triangularMatrix = new TriangularMatrix<T>(
                MatrixTriangle.Upper,
                matrix.RowCount,
                matrix.ColumnCount,
                matrix.Storage.Values,
                matrix.Storage.Offset,
                matrix.Storage.LeadingDimension,
                unitDiagonal,
                matrix.ElementOrder,
                true);

            return triangularMatrix;
        }

        /// <summary>
        /// Extracts the upper triangle of a matrix up to the indicated number of rows and
        /// columns. The values in the new matrix are in the order specified.
        /// </summary>
        /// <param name="matrix">The source matrix.</param>
        /// <param name="rowCount">The number of rows to copy.</param>
        /// <param name="columnCount">The number of columns to copy.</param>
        /// <param name="unitDiagonal">Indicates wheter the newly created matrix should have a unit or a non-unit diagonal.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="rowCount"/> is negative or larger than the row count of <paramref name="matrix"/>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="columnCount"/> is negative or larger than the column count of <paramref name="matrix"/>.</para>
        /// </exception>
        public static TriangularMatrix<T> ExtractUpperTriangle(DenseMatrix<T> matrix, int rowCount, int columnCount, MatrixDiagonal unitDiagonal)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            if (rowCount < 0 || rowCount > matrix.RowCount)
                throw new ArgumentOutOfRangeException(nameof(rowCount));

            if (columnCount < 0 || columnCount > matrix.ColumnCount)
                throw new ArgumentOutOfRangeException(nameof(columnCount));

            // We use the matrix array directly, because that saves linear copying time.
            var triangularMatrix = new TriangularMatrix<T>(
                MatrixTriangle.Upper,
                rowCount,
                columnCount,
                matrix.Storage.Values,
                matrix.Storage.Offset,
                matrix.Storage.LeadingDimension,
                unitDiagonal,
                matrix.ElementOrder,
                true);

            return triangularMatrix;
        }

        /// <summary>
        /// Extracts the upper triangle of a matrix and returns it in a new <see cref="TriangularMatrix{T}"/> instance.
        /// </summary>
        /// <param name="matrix">The matrix from which to extract the upper triangular part.</param>
        /// <returns>The upper triangle of the matrix.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is a null reference (<b>Nothing</b> in Visual Basic).
        /// </exception>
        /// <remarks>
        /// <para>
        /// This method returns the upper triangular part of the given matrix.
        /// </para>
        /// </remarks>
        public static TriangularMatrix<T> ExtractUpperTriangle(SymmetricMatrix<T> matrix)
        {
            return ExtractUpperTriangle(matrix, MatrixDiagonal.NonUnitDiagonal);
        }

        /// <summary>
        /// Extracts the upper triangle of a matrix and returns it in a new <see cref="TriangularMatrix{T}"/> instance.
        /// </summary>
        /// <param name="matrix">The matrix from which to extract the upper triangular part.</param>
        /// <param name="unitDiagonal">Indicates whether the diagonal of the new matrix holds meaningful values or whether al its
        /// elements should be assumed to be one.</param>
        /// <returns>The upper triangle of the matrix.</returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is a null reference (<b>Nothing</b> in Visual Basic).
        /// </exception>
        public static TriangularMatrix<T> ExtractUpperTriangle(SymmetricMatrix<T> matrix, MatrixDiagonal unitDiagonal)
        {
            if (matrix is null)
                throw new ArgumentNullException(nameof(matrix));

            // We use the matrix array directly, because that saves linear copying time.
            var triangularMatrix = new TriangularMatrix<T>(
                MatrixTriangle.Upper,
                matrix.RowCount,
                matrix.ColumnCount,
                matrix.Storage.Values,
                matrix.Storage.Offset,
                matrix.Storage.LeadingDimension,
                unitDiagonal,
                matrix._storageOptions.IsStoredInUpperTriangle ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor,
                true);

            return triangularMatrix;
        }

        /// <summary>
        /// Extracts the lower triangle of a matrix up to the indicated number of rows and
        /// columns. The values in the new matrix are in the order specified.
        /// </summary>
        /// <param name="matrix">The source matrix.</param>
        /// <param name="rowCount">The number of rows to copy.</param>
        /// <param name="columnCount">The number of columns to copy.</param>
        /// <param name="unitDiagonal">Indicates wheter the newly created matrix should have a unit or a non-unit diagonal</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <para><paramref name="rowCount"/> is negative or larger than the row count of <paramref name="matrix"/>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="columnCount"/> is negative or larger than the column count of <paramref name="matrix"/>.</para>
        /// </exception>
        /// <returns>The extracted matrix.</returns>
        public static TriangularMatrix<T> ExtractLowerTriangle(DenseMatrix<T> matrix, int rowCount, int columnCount, MatrixDiagonal unitDiagonal)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            if (rowCount < 0 || rowCount > matrix.RowCount)
                throw new ArgumentOutOfRangeException(nameof(rowCount));

            if (columnCount < 0 || columnCount > matrix.ColumnCount)
                throw new ArgumentOutOfRangeException(nameof(columnCount));

            // We use the matrix array directly, because that saves linear copying time.
            var triangularMatrix = new TriangularMatrix<T>(
                MatrixTriangle.Lower,
                rowCount,
                columnCount,
                matrix.Storage.Values,
                matrix.Storage.Offset,
                matrix.Storage.LeadingDimension,
                unitDiagonal,
                matrix.ElementOrder,
                true);

            return triangularMatrix;
        }

        /// <summary>
        /// Extracts the lower triangle of a matrix and returns it in a new <see cref="TriangularMatrix{T}"/> instance.
        /// </summary>
        /// <param name="matrix">The matrix from which to extract the lower triangular part.</param>
        /// <param name="unitDiagonal">Indicates wheter the newly created matrix should have a unit or a non-unit diagonal.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is a null reference (<b>Nothing</b> in Visual Basic).
        /// </exception>
        /// <returns>The extracted matrix.</returns>
        public static TriangularMatrix<T> ExtractLowerTriangle(DenseMatrix<T> matrix, MatrixDiagonal unitDiagonal)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            return ExtractLowerTriangle(matrix, matrix.RowCount, matrix.ColumnCount, unitDiagonal);
        }

        /// <summary>
        /// Extracts the lower triangle of a matrix and returns it in a new <see cref="TriangularMatrix{T}"/> instance.
        /// </summary>
        /// <param name="matrix">The matrix from which to extract the lower triangular part.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is a null reference (<b>Nothing</b> in Visual Basic).
        /// </exception>
        /// <returns>The extracted matrix.</returns>
        /// <remarks>
        /// <para>
        /// This method returns the lower triangular part of the given matrix.
        /// </para>
        /// </remarks>
        public static TriangularMatrix<T> ExtractLowerTriangle(DenseMatrix<T> matrix)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            return ExtractLowerTriangle(
                matrix,
                matrix.RowCount,
                matrix.ColumnCount,
                MatrixDiagonal.NonUnitDiagonal);
        }

        /// <summary>
        /// Extracts the lower triangle of a matrix and returns it in a new <see cref="TriangularMatrix{T}"/> instance.
        /// </summary>
        /// <param name="matrix">The matrix from which to extract the lower triangular part.</param>
        /// <returns>The extracted matrix.</returns>
        /// <remarks>
        /// <para>
        /// This method returns the lower triangular part of the given matrix.
        /// </para>
        /// </remarks>
        public static TriangularMatrix<T> ExtractLowerTriangle(SymmetricMatrix<T> matrix)
        {
            return ExtractLowerTriangle(matrix, MatrixDiagonal.NonUnitDiagonal);
        }

        /// <summary>
        /// Extracts the lower triangle of a matrix and returns it in a new <see cref="TriangularMatrix{T}"/> instance.
        /// </summary>
        /// <param name="matrix">The matrix from which to extract the lower triangular part.</param>
        /// <param name="unitDiagonal">Indicates wheter the newly created matrix should have a unit or a non-unit diagonal.</param>
        /// <returns>The extracted matrix.</returns>
        /// <remarks>
        /// <para>
        /// This method returns the lower triangular part of the given matrix.
        /// </para>
        /// </remarks>
        public static TriangularMatrix<T> ExtractLowerTriangle(SymmetricMatrix<T> matrix, MatrixDiagonal unitDiagonal)
        {
            if (object.ReferenceEquals(matrix, null))
                throw new ArgumentNullException(nameof(matrix));

            // We use the matrix array directly, because that saves linear copying time.
            var triangularMatrix = new TriangularMatrix<T>(
                MatrixTriangle.Lower,
                matrix.RowCount,
                matrix.ColumnCount,
                matrix.Storage.Values,
                matrix.Storage.Offset,
                matrix.Storage.LeadingDimension,
                unitDiagonal,
                matrix._storageOptions.IsStoredInLowerTriangle ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor,
                true);

            return triangularMatrix;
        }
        #endregion


        #region Implementation of Matrix<T> members
        /// <summary>
        /// Gets the row-column order of this matrix.
        /// </summary>
        public override MatrixElementOrder ElementOrder {
            get {
                // The Transposed storage flag is the only thing that decides the layout. When it
                // is set, the storage is read as row-major.
                if (!_storageOptions.IsTransposed)
                    return MatrixElementOrder.ColumnMajor;
                else
                    return MatrixElementOrder.RowMajor;
            }
        }
        /// <summary>
        /// Indicates whether the element at the specified position can be set to a different
        /// value.
        /// </summary>
        /// <param name="row">The zero-based row index of the component.</param>
        /// <param name="column">The zero-based column index of the component.</param>
        /// <returns>
        /// 	<b>true</b> if the element at the specified position can be assigned to, otherwise <b>false</b>.
        /// </returns>
        /// <remarks>
        /// <para>
        /// The method returns <b>false</b> if the element is in the other triangle, or if it is
        /// in the diagonal and the matrix has a unit diagonal.
        /// </para>
        /// </remarks>
        public override bool IsElementWritable(int row, int column)
        {
            if (row < 0 || row >= RowCount)
                throw new ArgumentOutOfRangeException(nameof(row));

            if (column < 0 || column >= ColumnCount)
                throw new ArgumentOutOfRangeException(nameof(column));

            if (IsUpperTriangular)
            {
                // An element below the diagonal of an upper matrix, or above the diagonal of a
                // lower one, is an implied zero and has no storage.
                if (row > column)
                    return false;
            }
            else if (column > row)
            {
                return false;
            }

            if (row == column)
            {
                // A unit diagonal is implied to be all ones and is never read from storage, so it
                // cannot be written.
                if (_storageOptions.IsUnitDiagonal)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the component at the specified position of the matrix.
        /// </summary>
        /// <param name="row">The zero-based row index of the component.</param>
        /// <param name="column">The zero-based column index of the component.</param>
        /// <returns>
        /// The component at the specified index.
        /// </returns>
        /// <exception cref="global::System.ArgumentOutOfRangeException">
        /// <para><paramref name="row"/> is out of the row bounds of the matrix.</para>
        /// <para>-or-</para>
        /// <para><paramref name="column"/> is out of the column bounds of the matrix.</para>
        /// </exception>
        public override T GetValue(int row, int column)
        {
            if (IsUpperTriangular)
            {
                // Elements outside the triangle are returned as zero without touching storage,
                // whatever the array happens to hold there.
                if (row > column)
                    return Operations<T>.Zero;
            }
            else if (column > row)
            {
                return Operations<T>.Zero;
            }


            if (row == column)
            {
                var options = _storageOptions;
                // With a unit diagonal the stored diagonal values are ignored and one is returned
                // instead.
                if (options.IsUnitDiagonal)
                    return Operations<T>.One;
            }

            // For transposed (row-major) storage the indices are swapped to reach the same logical
            // element.
            if (!_storageOptions.IsTransposed)
                return storage[row, column];
            else
                return storage[column, row];

        }

        /// <summary>
        /// Sets the value of the matrix component with the specified row and column.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <param name="row">The zero-based row index of the component.</param>
        /// <param name="column">The zero-based column index of the component.</param>
        /// <exception cref="global::System.ArgumentOutOfRangeException">
        /// <para><paramref name="row"/> is negative or larger than the number of rows of the matrix.</para>
        /// <para>-or-</para>
        /// <para><paramref name="column"/> is negative or larger than the number of columns of the matrix.</para>
        /// </exception>
        /// <exception cref="Extreme.Mathematics.LinearAlgebra.ComponentReadOnlyException">
        /// <para>The component described by <paramref name="row"/> and <paramref name="column"/> may not be changed.</para>
        /// </exception>
        public override void SetValue(T value, int row, int column)
        {
            if (IsUpperTriangular)
            {
                // Writing outside the triangle throws, even if the value being written is zero.
                if (row > column)
                    throw new ComponentReadOnlyException();
            }
            else if (column > row)
            {
                throw new ComponentReadOnlyException();
            }


            if (row == column)
            {
                var options = _storageOptions;
                if (options.IsUnitDiagonal)
                    throw new ComponentReadOnlyException();
            }

            // Mirrors the index swap in GetValue so that reads and writes address the same cell.
            if (!_storageOptions.IsTransposed)
                storage[row, column] = value;
            else
                storage[column, row] = value;
        }

        /// <summary>
        /// Gets the mode by which the stored data is to be interpreted as a triangular matrix.
        /// </summary>
        /// <value>
        /// The triangle mode.
        /// </value>
        public MatrixTriangle TriangleMode
        {
            get
            {
                // Reports the logical triangle, not the triangle as it is laid out in storage.
                return IsUpperTriangular ? MatrixTriangle.Upper : MatrixTriangle.Lower;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this matrix has unit diagonal.
        /// </summary>
        /// <value>
        /// The diagonal mode.
        /// </value>
        /// <remarks>
        /// <para>
        /// This property returns a <b>MatrixDiagonal</b> describing whether
        /// the diagonal contains any non-zero values different from one.
        /// </para>
        /// </remarks>
        public MatrixDiagonal DiagonalMode
        {
            get
            {
                if (_storageOptions.IsUnitDiagonal)
                    return MatrixDiagonal.UnitDiagonal;
                else
                    return MatrixDiagonal.NonUnitDiagonal;
            }
        }

        /// <summary>
        /// Indicates whether the matrix has a unit diagonal.
        /// </summary>
        /// <value></value>
        /// <remarks>
        /// <para>
        /// This read-only property returns <b>false</b> if the matrix has a non-unit diagonal.
        /// It indicates that all its diagonal components are one. In this special
        /// case any method that writes to the diagonal will throw an exception.
        /// </para>
        /// </remarks>
        public override bool IsUnitDiagonal => _storageOptions.IsUnitDiagonal;

        /// <summary>
        /// Gets a value indicating whether this matrix is upper triangular.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance is upper triangular; otherwise, <see langword="false" />.
        /// </value>
        public override bool IsUpperTriangular => (_storageOptions.IsUpperTriangular());

        /// <summary>
        /// Gets a value indicating whether this instance is lower triangular.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if this instance is lower triangular; otherwise, <see langword="false" />.
        /// </value>
        public override bool IsLowerTriangular => (!_storageOptions.IsUpperTriangular());

        /// <summary>
        /// Indicates whether the matrix uses a sparse storage format.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the matrix uses a sparse storage format;
        /// otherwise, <see langword="false"/>.
        /// </value>
        public override bool IsSparse => false;

        /// <summary>
        /// Returns a vector in primary direction storing the diagonal elements.
        /// </summary>
        /// <param name="index">The index of the diagonal.</param>
        /// <param name="intent">Indicates if a copy of the matrix data or a view is to be returned.</param>
        public override Vector<T> GetDiagonal(int index, Intent intent)
        {
            // Valid diagonal indexes run from -(RowCount-1) to ColumnCount-1. For a 3x4 matrix
            // that is -2 through 3.
            if (index <= -RowCount)
                throw new ArgumentOutOfRangeException(nameof(index));
            if (index >= ColumnCount)
                throw new ArgumentOutOfRangeException(nameof(index));


            if (index == 0)
            {
                var options = _storageOptions;
                // The unit diagonal is not stored, so a constant vector of ones is returned
                // instead of a view.
                if (options.IsUnitDiagonal)
                    return new ConstantVector<T>(Math.Min(RowCount, ColumnCount), Operations<T>.One);
            }

            // Diagonals that lie entirely in the empty triangle are returned as constant zero
            // vectors of the right length. For example, diagonal -1 of a 3x4 upper matrix has
            // length min(2, 4) = 2.
            if (IsUpperTriangular && index < 0)
                return new ConstantVector<T>(Math.Min(RowCount + index, ColumnCount), Operations<T>.Zero);
            else if (IsLowerTriangular && index > 0)
                return new ConstantVector<T>(Math.Min(ColumnCount - index, RowCount), Operations<T>.Zero);

            // In transposed storage a superdiagonal of the logical matrix is a subdiagonal of the
            // stored array, so the sign of the index flips.
            if (_storageOptions.IsTransposed)
                index = -index;

            if (index > 0)
            {
                // Superdiagonal k starts k columns in and steps one column plus one row each time.
                // For example, with leading dimension 5 and k = 2, it starts at offset + 10 with
                // stride 6.
                return Vector<T>.Create(
                    Math.Min(RowCount, ColumnCount - index),
                    storage.Values,
                    storage.Offset + index * storage.LeadingDimension,
                    1 + storage.LeadingDimension
                    );
            }
            else
            {
                // A subdiagonal starts -index rows down in the first column and uses the same
                // diagonal stride.
                return Vector<T>.Create(
                    Math.Min(RowCount + index, ColumnCount),
                    storage.Values,
                    storage.Offset - index,
                    1 + storage.LeadingDimension
                    );
            }
        }

        /// <summary>
        /// Returns the product of a given vector with this matrix.
        /// </summary>
        /// <param name="transpose">A <see cref="TransposeOperation" /> value indicating whether
        /// the given vector is to be transposed or not, or whether its conjugate is to be used.</param>
        /// <param name="right">The vector to multiply with this matrix.</param>
        /// <param name="result">An existing vector to use as storage for the result.</param>
        /// <returns>
        /// A <see cref="Vector{T}" /> that holds the product of the vector and the matrix.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <para><paramref name="right"/> is a null reference (<b>Nothing</b> in Visual Basic).</para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <para>The <see cref="Matrix{T}.RowCount" /> of the given vector does not equal the <see cref="Matrix{T}.ColumnCount" /> of this matrix.</para>
        /// </exception>
        protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result)
        {
            // Argument and size checks that are shared with the base class run before the dense
            // fast path.
            ArgumentChecks.CheckMultiplyArguments(this, right, transpose, result);

            var denseRight = right as DenseVector<T>;
            if (!object.ReferenceEquals(denseRight, null))
            {
                if (ColumnCount != right.Length)
                    throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);

                var denseResult = result as DenseVector<T>;
                if (object.ReferenceEquals(denseResult, null))
                    denseResult = DenseVector<T>.Create(GetResultDimensionLength(transpose));

                int rows, columns;
                if (transpose == TransposeOperation.None || transpose == TransposeOperation.Conjugate)
                {
                    rows = RowCount;
                    columns = ColumnCount;
                }
                else
                {
                    rows = ColumnCount;
                    columns = RowCount;
                }

                // Storage in transposed form is handled as the opposite triangle with the
                // transpose operation toggled, so the kernels always see column-major data.
                MatrixTriangle matrixTriangle = TriangleMode;
                if (_storageOptions.IsTransposed)
                {
                    matrixTriangle = IsLowerTriangular ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                    transpose = transpose switch
                    {
                        TransposeOperation.None => TransposeOperation.Transpose,
                        TransposeOperation.Conjugate => TransposeOperation.Transpose,
                        _ => TransposeOperation.None,
                    };
                }



                // Start the multiplication by copying the corresponding values from the vector and padding with zeros.
                var minRows = Math.Min(rows, columns);
                // Seeds the result with the first min(rows, columns) entries of the vector. The
                // triangular multiply below then works in place on those entries.
                var prod = denseRight.GetSubvector(0, minRows - 1).CopyTo(denseResult);

                // If this is a lower triangular matrix with more rows than columns, we need 
                // to multiply the rectangular part as well.
                if (TriangleMode == MatrixTriangle.Lower && rows > columns)
                {
                    Array2D<T> rectPart;
                    if (!_storageOptions.IsTransposed)
                        rectPart = storage.From(columns, 0);
                    else
                        rectPart = storage.From(0, columns);
                    if (transpose == TransposeOperation.None || transpose == TransposeOperation.Conjugate)
                    {
                        CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                            transpose,
                            rows - columns,
                            columns,
                            Operations<T>.One,
                            rectPart,
                            denseResult.Storage,
                            Operations<T>.Zero,
                            denseResult.Storage.From(columns)
                            );
                    }
                    else
                    {
                        CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                            transpose,
                            columns,
                            rows - columns,
                            Operations<T>.One,
                            rectPart,
                            denseResult.Storage,
                            Operations<T>.Zero,
                            denseResult.Storage.From(columns)
                            );
                    }
                }

                // The in-place triangular product covers only the leading square block of size
                // min(rows, columns).
                CoreImplementations<T>.LinearAlgebra.TriangularMultiplyInPlace(
                    matrixTriangle,
                    transpose,
                    DiagonalMode,
                    minRows,
                    storage,
                    denseResult.Storage
                    );

                // An upper matrix with more columns than rows also has a full rectangle to the
                // right of the square block. Its contribution uses the vector entries from
                // position rows onward, read from the untouched input, and is added to the result.
                if (IsUpperTriangular)
                {
                    if (columns > rows)
                    {
                        Array2D<T> rectPart;
                        if (!_storageOptions.IsTransposed)
                            rectPart = storage.From(0, rows);
                        else
                            rectPart = storage.From(rows, 0);
                        if (transpose == TransposeOperation.None || transpose == TransposeOperation.Conjugate)
                        {
                            CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                                transpose,
                                rows,
                                columns - rows,
                                Operations<T>.One,
                                rectPart,
                                denseRight.Storage.From(rows),
                                Operations<T>.One,
                                denseResult.Storage
                                );
                        }
                        else
                        {
                            CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                                transpose,
                                columns - rows,
                                rows,
                                Operations<T>.One,
                                rectPart,
                                denseRight.Storage.From(rows),
                                Operations<T>.One,
                                denseResult.Storage
                                );
                        }
                    }
                    else if (columns < rows)
                    {
                        // We need to zero the  top part of the result.
                        denseResult.GetSubvector(columns, rows - 1).SetToZero();
                    }
                }

                // Copies into the caller's result, or returns the buffer itself if no result was
                // supplied.
                return denseResult.CopyTo(result);
            }
            else
            {
                // Vectors that are not dense use the general algorithm from the base class.
                return base.MultiplyAsLeftCore(transpose, right, result);
            }
        }

        protected internal override Vector<T> MultiplyAndAddAsLeftFactorCore(
          T leftFactor,
          Vector<T> left,
          T productFactor,
          TransposeOperation transpose,
          Vector<T> rightFactor,
          Vector<T> result
          ) {
            ArgumentChecks.CheckMultiplyArguments(this, rightFactor, transpose, result);

            DenseVector<T> denseRight = rightFactor as DenseVector<T>;
            if (!object.ReferenceEquals((object)denseRight, (object)null))
            {
                if (this.ColumnCount != rightFactor.Length)
                    throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);


                // When leftFactor is zero the result is cleared rather than multiplied, so NaN or
                // infinite values already in it do not carry over.
                if (Operations<T>.IsZero(leftFactor))
                    result.SetToZero();
                else
                    result.MultiplyInPlace(leftFactor)
                    ;

                // When productFactor is zero the matrix product is skipped entirely and only the
                // scaled result remains.
                if (!Operations<T>.IsZero(productFactor))
                {
                    int rows, columns;
                    if (transpose == TransposeOperation.None || transpose == TransposeOperation.Conjugate)
                    {
                        rows = this.RowCount;
                        columns = this.ColumnCount;
                    }
                    else
                    {
                        rows = this.ColumnCount;
                        columns = this.RowCount;
                    }


                    MatrixTriangle matrixTriangle = this.TriangleMode;
                    if (_storageOptions.IsTransposed)
                    {
                        matrixTriangle = this.IsLowerTriangular ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                        switch (transpose)
                        {
                            case TransposeOperation.None:
                                transpose = TransposeOperation.Transpose;
                                break;
                            case TransposeOperation.Conjugate:
                                transpose = TransposeOperation.Transpose;
                                break;
                            default:
                                transpose = TransposeOperation.None;
                                break;
                        }
                    }


                    var minDim = Math.Min(rows, columns);
                    // The product is built in a separate buffer because the result already holds
                    // leftFactor times its old contents. It is added in only at the end.
                    var prod = DenseVector<T>.Create(rows);
                    // Start the multiplication by copying the corresponding values from the vector and padding with zeros.
                    var v = denseRight.GetSubvector(0, minDim - 1).CopyTo((Vector<T>)prod);

                    // If this is a lower triangular matrix with more rows than columns, we need 
                    // to multiply the rectangular part as well.
                    if (this.IsLowerTriangular && rows > columns)
                    {
                        Array2D<T> rectPart;
                        if (!_storageOptions.IsTransposed)
                            rectPart = storage.From(columns, 0);
                        else
                            rectPart = storage.From(0, columns);
                        if (transpose == TransposeOperation.None || transpose == TransposeOperation.Conjugate)
                            CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                              transpose,
                              rows - columns,
                              columns,
                              Operations<T>.One,
                              rectPart,
                              prod.Storage,
                              Operations<T>.Zero,
                              prod.Storage.From(columns));
                        else
                            CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                              transpose,
                              columns,
                              rows - columns,
                              Operations<T>.One,
                              rectPart,
                              prod.Storage,
                              Operations<T>.Zero,
                              prod.Storage.From(columns));
                    }

                    CoreImplementations<T>.LinearAlgebra.TriangularMultiplyInPlace(
                      matrixTriangle,
                      transpose,
                      this.DiagonalMode,
                      minDim,
                      storage,
                      prod.Storage
                      );


                    // Adds the contribution of the columns beyond the square block, read from the
                    // unmodified right-hand vector.
                    if (this.IsUpperTriangular)
                    {
                        if (columns > rows)
                        {
                            Array2D<T> rectPart;
                            if (!_storageOptions.IsTransposed)
                                rectPart = storage.From(0, rows);
                            else
                                rectPart = storage.From(rows, 0);
                            if (transpose == TransposeOperation.None || transpose == TransposeOperation.Conjugate)
                                CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                                  transpose,
                                  rows,
                                  columns - rows,
                                  Operations<T>.One,
                                  rectPart,
                                  denseRight.Storage.From(rows),
                                  Operations<T>.One,
                                  prod.Storage
                                  );
                            else
                                CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                                  transpose,
                                  columns - rows,
                                  rows,
                                  Operations<T>.One,
                                  rectPart,
                                  denseRight.Storage.From(rows),
                                  Operations<T>.One,
                                  prod.Storage
                                  );
                        }
                        else if (columns < rows)
                        {
                            // We need to zero the  top part of the result.
                            var z = prod.GetSubvector(columns, rows - 1).SetToZero();
                        }
                    }

                    // Accumulates productFactor times the product into the already scaled result.
                    var r = result.AddScaledInPlace(productFactor, (Vector<T>)prod);
                }

                return result;
            }
            return base.MultiplyAndAddAsLeftFactorCore(
              leftFactor,
              left,
              productFactor,
              transpose,
              rightFactor,
              result);
        }


        /// <summary>
        /// Returns the transpose of this matrix.
        /// </summary>
        /// <returns>
        /// The transpose of this matrix
        /// </returns>
        public override Matrix<T> Transpose()
        {
            // The transpose shares this matrix's array, so writes through either matrix are seen
            // by both. Only the triangle and the element-order reading are swapped.
            if (IsUpperTriangular) {
                return new TriangularMatrix<T>(
                   MatrixTriangle.Lower,
                   ColumnCount,
                   RowCount,
                   storage.Values,
                   storage.Offset,
                   storage.LeadingDimension,
                   DiagonalMode,
                   _storageOptions.IsTransposed ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor,
                   true);
            }
            else
            {
                return new TriangularMatrix<T>(
                   MatrixTriangle.Upper,
                   ColumnCount,
                   RowCount,
                   storage.Values,
                   storage.Offset,
                   storage.LeadingDimension,
                   DiagonalMode,
                   _storageOptions.IsTransposed ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor,
                   true);
            }
        }

        /// <summary>
        /// Returns a selected matrix norm.
        /// </summary>
        /// <param name="norm">A <see cref="MatrixNorm"/> indicating which norm to return.</param>
        /// <returns>
        /// A value of type <typeparamref name="T"/> containing the value of the chosen norm.
        /// </returns>
        protected override T NormInternal(MatrixNorm norm)
        {
            int rows = RowCount;
            int columns = ColumnCount;
            // Transposing swaps the row and column sums. The one-norm of the stored form is
            // therefore the infinity-norm of the logical matrix, and the reverse.
            if (_storageOptions.IsTransposed)
            {
                rows = ColumnCount;
                columns = RowCount;
                if (norm == MatrixNorm.OneNorm)
                    norm = MatrixNorm.InfinityNorm;
                else if (norm == MatrixNorm.InfinityNorm)
                    norm = MatrixNorm.OneNorm;
            }

            return CoreImplementations<T>.LinearAlgebra.TriangularMatrixNorm(
                norm,
                TriangleMode,
                DiagonalMode,
                rows,
                columns,
                storage
                );
        }

        /// <summary>
        /// Solves a matrix equation.
        /// </summary>
        /// <param name="operation">A <see cref="TransposeOperation"/> value indicating whether
        /// <paramref name="rightHandSide"/> is to be transposed or not.</param>
        /// <param name="rightHandSide">The right hand side of the equation.</param>
        /// <param name="result">One overload of the <b>SolveInto</b> method
        /// tells the implementing class that a function result may be stored in an
        /// existing instance. In this case the implementing class should
        /// use this instance if it is passed, or close it
        /// and create and return a new one if a null reference is passed.</param>
        /// <returns>A vector containing the result of the calculation.</returns>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="rightHandSide"/> is a null reference (<b>Nothing</b> in Visual Basic).</para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <para>The dimensons do not conform to the requirements.</para>
        /// </exception>
        /// <exception cref="MatrixSingularException">
        /// The matrix is singular.
        /// </exception>
        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result) {
            // Throws if the right-hand side is null, before any dimension is read.
            LinearOperator<T>.CheckInstances(rightHandSide, "rightHandSide");
            if (ColumnCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);
            // The solve needs the square block on the diagonal to cover every unknown, so these
            // non-square shapes are rejected.
            if (RowCount < ColumnCount && this.IsUpperTriangular)
                throw new DimensionMismatchException(ResourceStrings.GetString("matrixNotSquareInstance"));
            if (ColumnCount < RowCount && this.IsLowerTriangular)
                throw new DimensionMismatchException(ResourceStrings.GetString("matrixNotSquareInstance"));
            // The solve divides by the diagonal, so a zero on the diagonal is reported here
            // instead of producing infinities.
            if (this.IsSingular())
                throw new MatrixSingularException();

            // Make a copy of the right hand side vector in the result.
            result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);
            result.Index = operation.IsTransposed() ? ColumnIndex : RowIndex;
            var denseRightHandSide = result.AsDenseVector();


            MatrixTriangle matrixTriangle = TriangleMode;
            if (_storageOptions.IsTransposed)
            {
                matrixTriangle = matrixTriangle == MatrixTriangle.Lower ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                // XOR toggles only the transpose bit and keeps any conjugation bit in the
                // operation.
                operation = operation ^ TransposeOperation.Transpose;
            }

            CoreImplementations<T>.LinearAlgebra.TriangularSolveInPlace(
                matrixTriangle,
                operation,
                DiagonalMode,
                denseRightHandSide.Length,
                storage,
                denseRightHandSide.Storage
                );

            return denseRightHandSide.CopyTo(result);
        }

        /// <summary>
        /// Solves a matrix equation.
        /// </summary>
        /// <param name="operation">A <see cref="TransposeOperation"/> value indicating whether
        /// <paramref name="rightHandSide"/> is to be transposed or not.</param>
        /// <param name="rightHandSide">The right hand side of the equation.</param>
        /// <param name="result">A matrix to be used as the result.</param>
        /// <returns>A matrix containing the result of the calculation.</returns>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="rightHandSide"/> is a null reference (<b>Nothing</b> in Visual Basic).</para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <para>The dimensons do not conform to the requirements.</para>
        /// </exception>
        /// <exception cref="MatrixSingularException">
        /// The matrix is singular.
        /// </exception>
        public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result) {
            LinearOperator<T>.CheckInstances(rightHandSide, "rightHandSide");
            if (ColumnCount != rightHandSide.RowCount)
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);
            if (RowCount < ColumnCount && this.IsUpperTriangular)
                throw new DimensionMismatchException(ResourceStrings.GetString("matrixNotSquareInstance"));
            if (ColumnCount < RowCount && this.IsLowerTriangular)
                throw new DimensionMismatchException(ResourceStrings.GetString("matrixNotSquareInstance"));
            if (this.IsSingular())
                throw new MatrixSingularException();

            // Make a copy of the right hand side vector in the result.
            result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);
            result.RowIndex = operation.IsTransposed() ? ColumnIndex : RowIndex;
            result.ColumnIndex = rightHandSide.ColumnIndex;
            var denseRightHandSide = result.AsDenseMatrix();

            MatrixTriangle matrixTriangle = TriangleMode;
            if (_storageOptions.IsTransposed)
            {
                matrixTriangle = this.IsLowerTriangular ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                operation = operation ^ TransposeOperation.Transpose;
            }

            // Takes the raw storage so the kernel can overwrite it with the solution.
            var denseStorage = denseRightHandSide.GetStorage();

            CoreImplementations<T>.LinearAlgebra.TriangularSolveInPlace(
                MatrixOperationSide.Left,
                matrixTriangle,
                operation,
                DiagonalMode,
                result.RowCount,
                result.ColumnCount,
                Operations<T>.One,
                storage,
                denseStorage
                );

            // Stores the solved values back into the dense matrix before they are copied to the
            // result.
            denseRightHandSide.SetStorage(denseStorage);

            return denseRightHandSide.CopyTo(result);
        }

        #region Row and column methods
        // These helper methods extract row and column vectors from the triangular storage.
        private Vector<T> GetVector1(int index, int start, int end, int stride, int length)
        {
            // The whole requested range lies in the empty triangle.
            if (index > end)
                return new ConstantVector<T>(length, Operations<T>.Zero);

            // The whole range lies on or above the diagonal, so a plain strided view into storage
            // is enough.
            if (index <= start)
            {
                var options = _storageOptions;
                // When the range starts on a unit diagonal, the first element is an implied one
                // and the stored values begin one step later.
                if (options.IsUnitDiagonal && index == start)
                {
                    if (length == 1)
                        return new ConstantVector<T>(1, Operations<T>.One);

                    return new UnitBandVector<T>(
                        length,
                        0,
                        length - 1,
                        MatrixTriangle.Upper,
                        storage.Values,
                        storage.Offset + index + storage.LeadingDimension * (1 + start),
                        storage.LeadingDimension * stride,
                        false
                        );
                }
                else
                {
                    return Vector<T>.Create(
                        length,
                        storage.Values,
                        storage.Offset + index + storage.LeadingDimension * start,
                        storage.LeadingDimension * stride
                        );
                }
            }
            else
            {
                // The range crosses the diagonal. The first index - start positions are implied
                // zeros, and the band vector places the stored values after them.
                var subDiagLength = index - start;
                var supDiagLength = length - 1;
                var diagOffset = storage.Offset + index * (1 + storage.LeadingDimension);
                var diagStride = storage.LeadingDimension * stride;
                var options = _storageOptions;
                if (options.IsUnitDiagonal)
                {
                    // With a unit diagonal the stored diagonal element is skipped, and the band
                    // vector supplies the one.
                    diagOffset += storage.LeadingDimension;
                    return new UnitBandVector<T>(
                        length,
                        subDiagLength,
                        supDiagLength,
                        MatrixTriangle.Upper,
                        storage.Values,
                        diagOffset,
                        diagStride,
                        false
                        );
                }
                else
                {
                    return new BandVector<T>(
                        length,
                        subDiagLength,
                        supDiagLength,
                        storage.Values,
                        diagOffset,
                        diagStride,
                        true
                        );
                }
            }
        }

        private Vector<T> GetVector2(int index, int start, int end, int stride, int length)
        {
            if (index < start)
                return new ConstantVector<T>(length, Operations<T>.Zero);

            // The whole range lies on or below the diagonal.
            if (index >= end)
            {
                var options = _storageOptions;
                // For this triangle the diagonal is the last element of the range, so the implied
                // one sits at the end.
                if (options.IsUnitDiagonal && index == end)
                {
                    if (length == 1)
                        return new ConstantVector<T>(1, Operations<T>.One);

                    return new UnitBandVector<T>(
                        length,
                        0,
                        length - 1,
                        MatrixTriangle.Lower,
                        storage.Values,
                        storage.Offset + index + start * storage.LeadingDimension,
                        storage.LeadingDimension * stride,
                        false
                        );
                }
                else
                {
                    return Vector<T>.Create(
                        length,
                        storage.Values,
                        storage.Offset + index + storage.LeadingDimension * start,
                        storage.LeadingDimension * stride
                        );
                }
            }
            else
            {
                // The range crosses the diagonal. The stored values come first, and the positions
                // after the diagonal are implied zeros.
                var subDiagLength = 0;
                var supDiagLength = index - start;
                var diagOffset = storage.Offset + index + storage.LeadingDimension * start;
                var diagStride = storage.LeadingDimension * stride;
                var options = _storageOptions;
                if (options.IsUnitDiagonal)
                {
                    return new UnitBandVector<T>(
                        length,
                        subDiagLength,
                        supDiagLength,
                        MatrixTriangle.Lower,
                        storage.Values,
                        diagOffset,
                        diagStride,
                        false
                        );
                }
                else
                {
                    return new BandVector<T>(
                        length,
                        subDiagLength,
                        supDiagLength,
                        storage.Values,
                        diagOffset,
                        diagStride,
                        true
                        );
                }
            }
        }

        private Vector<T> GetVector3(int index, int start, int end, int stride, int length)
        {
            if (index > end)
                return new ConstantVector<T>(length, Operations<T>.Zero);

            if (index <= start)
            {
                var options = _storageOptions;
                if (options.IsUnitDiagonal && index == start)
                {
                    if (length == 1)
                        return new ConstantVector<T>(1, Operations<T>.One);

                    return new UnitBandVector<T>(
                        length,
                        0,
                        length - 1,
                        MatrixTriangle.Upper,
                        storage.Values,
                        storage.Offset + (1 + start) + index * storage.LeadingDimension,
                        stride,
                        false
                        );
                }
                else
                {
                    return Vector<T>.Create(
                        length,
                        storage.Values,
                        storage.Offset + start + index * storage.LeadingDimension,
                        stride
                        );
                }
            }
            else
            {
                var subDiagLength = index - start;
                var supDiagLength = length - 1;
                var diagOffset = storage.Offset + index * (1 + storage.LeadingDimension);
                var diagStride = stride;
                var options = _storageOptions;
                if (options.IsUnitDiagonal)
                {
                    // Steps past the stored diagonal element, which the unit band vector replaces
                    // with one.
                    diagOffset += diagStride;
                    return new UnitBandVector<T>(
                        length,
                        subDiagLength,
                        supDiagLength,
                        MatrixTriangle.Upper,
                        storage.Values,
                        diagOffset,
                        diagStride,
                        false
                        );
                }
                else
                {
                    return new BandVector<T>(
                        length,
                        subDiagLength,
                        supDiagLength,
                        storage.Values,
                        diagOffset,
                        diagStride,
                        true
                        );
                }
            }
        }

        private Vector<T> GetVector4(int index, int start, int end, int stride, int length)
        {
            if (index < start)
                return new ConstantVector<T>(length, Operations<T>.Zero);

            if (index >= end)
            {
                var options = _storageOptions;
                if (options.IsUnitDiagonal && index == end)
                {
                    if (length == 1)
                        return new ConstantVector<T>(1, Operations<T>.One);

                    return new UnitBandVector<T>(
                        length,
                        0,
                        length - 1,
                        MatrixTriangle.Lower,
                        storage.Values,
                        storage.Offset + start + index * storage.LeadingDimension,
                        stride,
                        false
                        );
                }
                else
                {
                    return Vector<T>.Create(
                        length,
                        storage.Values,
                        storage.Offset + start + index * storage.LeadingDimension,
                        stride
                        );
                }
            }
            else
            {
                var subDiagLength = 0;
                var supDiagLength = index - start;
                var diagOffset = storage.Offset + start + index * storage.LeadingDimension;
                var diagStride = stride;
                var options = _storageOptions;
                if (options.IsUnitDiagonal)
                {
                    return new UnitBandVector<T>(
                        length,
                        subDiagLength,
                        supDiagLength,
                        MatrixTriangle.Lower,
                        storage.Values,
                        diagOffset,
                        diagStride,
                        false
                        );
                }
                else
                {
                    return new BandVector<T>(
                        length,
                        subDiagLength,
                        supDiagLength,
                        storage.Values,
                        diagOffset,
                        diagStride,
                        true
                        );
                }
            }
        }

        public override Vector<T> GetRow(int row,
                                int startColumn, int endColumn, int columnStride, Intent intent)
        {
            if (row < 0 || row >= RowCount)
                throw new ArgumentOutOfRangeException(nameof(row));
            if (startColumn < 0 || startColumn >= ColumnCount)
                throw new ArgumentOutOfRangeException(nameof(startColumn));
            if (endColumn < 0 || endColumn >= ColumnCount)
                throw new ArgumentOutOfRangeException(nameof(endColumn));


            int length;
            if (columnStride == 1)
            {
                // With stride 1 the range is inclusive. Columns 2 to 5 give length 4.
                length = 1 + (endColumn - startColumn);
            }
            else
            {
                // For other strides, endColumn is moved to the last column actually reached. For
                // example, start 0, end 7, stride 3 gives length 2 and endColumn 6, and the
                // post-increment makes the length 3 (columns 0, 3, 6).
                length = Math.Abs(endColumn - startColumn) / columnStride;
                endColumn = startColumn + columnStride * length++;
            }

            // In the upper triangle, a row has zeros before the diagonal. The helper is chosen to
            // match the storage layout.
            if (IsUpperTriangular)
            {
                var options = _storageOptions;
                if (!options.IsTransposed)
                    return GetVector1(row, startColumn, endColumn, columnStride, length);
                else
                    return GetVector3(row, startColumn, endColumn, columnStride, length);
            }
            else
            {
                var options = _storageOptions;
                if (!options.IsTransposed)
                    return GetVector2(row, startColumn, endColumn, columnStride, length);
                else
                    return GetVector4(row, startColumn, endColumn, columnStride, length);
            }
        }

        public override Vector<T> GetColumn(int column,
                                            int startRow, int endRow, int rowStride, Intent intent)
        {
            if (column < 0 || column >= ColumnCount)
                throw new ArgumentOutOfRangeException(nameof(column));
            if (startRow < 0 || startRow >= RowCount)
                throw new ArgumentOutOfRangeException(nameof(startRow));
            if (endRow < 0 || endRow >= RowCount)
                throw new ArgumentOutOfRangeException(nameof(endRow));


            int length;
            if (rowStride == 1)
            {
                length = 1 + (endRow - startRow);
            }
            else
            {
                length = Math.Abs(endRow - startRow) / rowStride;
                endRow = startRow + rowStride * length++;
            }

            // A column of an upper matrix has zeros after the diagonal, the mirror image of a row.
            if (IsUpperTriangular)
            {
                var options = _storageOptions;
                if (!options.IsTransposed)
                    return GetVector4(column, startRow, endRow, rowStride, length);
                else
                    return GetVector2(column, startRow, endRow, rowStride, length);
            }
            else
            {
                var options = _storageOptions;
                if (!options.IsTransposed)
                    return GetVector3(column, startRow, endRow, rowStride, length);
                else
                    return GetVector1(column, startRow, endRow, rowStride, length);
            }
        }
        #endregion

        /// <summary>
        /// Multiplies this matrix in-place by a scalar.
        /// </summary>
        /// <param name="factor">The number by which to multiply this matrix.</param>
        /// <returns>This triangular matrix.</returns>
        public override Matrix<T> MultiplyInPlace(T factor)
        {
            // Multiplying by one changes nothing. It returns early even for a unit-diagonal
            // matrix, which would otherwise throw below.
            if (Operations<T>.IsOne(factor))
                return this;

            var options = _storageOptions;
            // Scaling would have to change the implied unit diagonal, which cannot be stored, so
            // it throws.
            if (options.IsUnitDiagonal)
                throw new ComponentReadOnlyException();

            // True when the stored triangle is the lower one in column-major terms. Each stored
            // column then starts at its diagonal element.
            if (!_storageOptions.IsTransposed ^ IsUpperTriangular)
            {
                for (int i = 0; i < ColumnCount; i++)
                    CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(ColumnCount - i, factor, storage.ColumnFrom(i, i));
            }
            else
            {
                // Otherwise the stored column i holds i + 1 elements down to the diagonal. Columns
                // past the square block hold minDim elements.
                int minDim = Math.Min(RowCount, ColumnCount);
                for (int i = 0; i < minDim; i++)
                    CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(i + 1, factor, storage.Column(i));
                for (int i = minDim; i < ColumnCount; i++)
                    CoreImplementations<T>.LinearAlgebra.MultiplyInPlace(minDim, factor, storage.Column(i));
            }
            return this;
        }

        protected internal override Matrix<T> MultiplyCore(MatrixOperationSide side, TransposeOperation leftOperation, Matrix<T> matrix, TransposeOperation rightOperation, Matrix<T> result)
        {
            if (matrix is null)
                throw new ArgumentNullException(nameof(matrix));

            // Products of two triangular matrices use the general algorithm from the base class.
            if (matrix is TriangularMatrix<T>)
                return base.MultiplyCore(side, leftOperation, matrix, rightOperation, result);

            // For a left-side product, the other matrix is asked to multiply with this one on its
            // right. That keeps the triangular kernel below for the cases it handles.
            if (side == MatrixOperationSide.Left && !(matrix is SymmetricMatrix<T>))
                return matrix.MultiplyCore(MatrixOperationSide.Right, rightOperation, this, leftOperation, result);

            var rows = leftOperation == TransposeOperation.None || leftOperation == TransposeOperation.Conjugate ? RowCount : ColumnCount;
            var columns = leftOperation == TransposeOperation.None || leftOperation == TransposeOperation.Conjugate ? ColumnCount : RowCount;
            int otherColumns;
            if (rightOperation == TransposeOperation.None || rightOperation == TransposeOperation.Conjugate)
            {
                if (columns != matrix.RowCount)
                    throw new DimensionMismatchException();
                otherColumns = matrix.ColumnCount;
            }
            else
            {
                if (columns != matrix.ColumnCount)
                    throw new DimensionMismatchException();
                otherColumns = matrix.RowCount;
            }

            var matrixTriangle = TriangleMode;
            if (_storageOptions.IsTransposed)
            {
                matrixTriangle = IsLowerTriangular ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                leftOperation = leftOperation switch
                {
                    TransposeOperation.None => TransposeOperation.Transpose,
                    TransposeOperation.Conjugate => TransposeOperation.Transpose,
                    _ => TransposeOperation.None,
                };
            }

            // Reuses the caller's result if one was given, or creates one that is rows by
            // otherColumns.
            result = PrepareResultMatrix(result, rows, otherColumns);

            var denseResult = result.AsDenseMatrix();

            DenseMatrix<T> denseOther = null;
            // Start the multiplication by copying the corresponding values from the other matrix and padding with zeros.
            if (rightOperation == TransposeOperation.None || rightOperation == TransposeOperation.Conjugate)
            {
                // Seeds the result with the leading rows of the other matrix. The triangular
                // multiply then transforms them in place.
                var d = matrix.GetSubmatrix(0, Math.Min(rows, columns) - 1, 0, otherColumns - 1).CopyTo(denseResult);
                if (IsUpperTriangular && columns > rows)
                {
                    // If this is an upper triangular matrix with more columns than rows, we need 
                    // to multiply the rectangular part as well.
                    denseOther = matrix.GetSubmatrix(rows, columns - 1, 0, otherColumns - 1).AsDenseMatrix();
                }

            }
            else
            {
                var mt = matrix.GetSubmatrix(0, rows - 1, 1, 0, otherColumns - 1, 1, TransposeOperation.Transpose).CopyTo(denseResult);

                if (IsUpperTriangular && columns > rows)
                {
                    denseOther = matrix.GetSubmatrix(rows, columns - 1, 1, 0, otherColumns - 1, 1, TransposeOperation.Transpose).AsDenseMatrix();
                }
            }


            var minDim = Math.Min(rows, columns);
            // Rows beyond the square block are computed from the seeded rows before the triangular
            // multiply changes them.
            if (IsLowerTriangular && rows > columns)
            {
                // If this is a lower triangular matrix with more rows than columns, we need 
                // to multiply the rectangular part as well.
                Array2D<T> rectPart;
                if (!_storageOptions.IsTransposed)
                    rectPart = storage.From(columns, 0);
                else
                    rectPart = storage.From(0, columns);
                CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                  leftOperation,
                  rightOperation,
                  rows - columns,
                  otherColumns,
                  columns,
                  Operations<T>.One,
                  rectPart,
                  denseResult.Storage, Operations<T>.Zero,
                  denseResult.Storage.From(columns, 0));
            }
            var other = matrix as DenseMatrix<T>;
            if (!object.ReferenceEquals(other, null))
            {
                // A row-major dense operand is handled by toggling its transpose bit.
                if (other.ElementOrder == MatrixElementOrder.RowMajor)
                    rightOperation = rightOperation ^ TransposeOperation.Transpose;
            }


            CoreImplementations<T>.LinearAlgebra.TriangularMultiplyInPlace(
                side,
                matrixTriangle,
                leftOperation,
                DiagonalMode,
                minDim,
                denseResult.ColumnCount,
                Operations<T>.One,
                storage,
                denseResult.Storage
                );

            // Adds the rectangular part to the right of the square block, using the other matrix's
            // rows that were saved earlier.
            if (IsUpperTriangular)
            {
                if (columns > rows)
                {
                    Array2D<T> rectPart;
                    if (!_storageOptions.IsTransposed)
                        rectPart = storage.From(0, minDim);
                    else
                        rectPart = storage.From(minDim, 0);

                    CoreImplementations<T>.LinearAlgebra.MultiplyAndAddInPlace(
                        leftOperation,
                        rightOperation,
                        rows,
                        otherColumns,
                        columns - rows,
                        Operations<T>.One, rectPart,
                        denseOther.Storage,
                        Operations<T>.One,
                        denseResult.Storage);
                }
                else if (columns < rows)
                {
                    // Rows past the columns of an upper matrix are zero, so any seeded values left
                    // there are cleared.
                    for (int i = columns; i < rows; i++)
                    {
                        var z = denseResult.GetRow(i).SetToZero();
                    }
                }
            }

            return denseResult.CopyTo(result);
        }
        #endregion


        #region Overloaded operators
        /// <summary>
        /// Multiplies a dense matrix with a triangular matrix.
        /// </summary>
        /// <param name="denseMatrix">The first factor in the product.</param>
        /// <param name="triangularMatrix">The triangular matrix factor in the product.</param>
        /// <returns>The product of the two matrices.</returns>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="denseMatrix"/> is a null reference (<b>Nothing</b> in Visual Basic).</para>
        /// <para>-or-</para>
        /// <para><paramref name="triangularMatrix"/> is a null reference (<b>Nothing</b> in Visual Basic).</para>
        /// </exception>
        public static DenseMatrix<T> Multiply(DenseMatrix<T> denseMatrix, TriangularMatrix<T> triangularMatrix)
        {
            if (object.ReferenceEquals(denseMatrix, null))
                throw new ArgumentNullException("DenseMatrix{T}");
            if (object.ReferenceEquals(triangularMatrix, null))
                throw new ArgumentNullException("triangularMatrix{T}");

            // Keeps only as many columns of the dense matrix as the triangular factor has, and
            // makes a separate copy for the in-place multiply.
            var denseResult = denseMatrix.GetSubmatrix(0, denseMatrix.RowCount - 1, 0, triangularMatrix.ColumnCount - 1).ToDenseMatrix();

            var matrixTriangle = triangularMatrix.TriangleMode;
            var operation = TransposeOperation.None;
            if (triangularMatrix._storageOptions.IsTransposed)
            {
                matrixTriangle = triangularMatrix.IsLowerTriangular ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                operation = TransposeOperation.Transpose;
            }

            // Multiplies the triangular factor from the right, in place, into the copied block.
            CoreImplementations<T>.LinearAlgebra.TriangularMultiplyInPlace(
                MatrixOperationSide.Right,
                matrixTriangle,
                operation,
                triangularMatrix.DiagonalMode,
                denseResult.RowCount,
                denseResult.ColumnCount,
                Operations<T>.One,
                triangularMatrix.storage,
                denseResult.Storage
                );

            return denseResult;
        }
        #endregion


        #region Methods for Various Decompositions
        public override LUDecomposition<T> GetLUDecomposition(bool overwriteMatrix)
        {
            int rows = RowCount;
            int columns = ColumnCount;
            Vector<T> diagonal;
            Matrix<T> l;
            Matrix<T> u;
            Permutation pRow = new Permutation(rows), pCol = new Permutation(columns);

            // An upper matrix is already its own U factor. L is the identity, and no pivoting is
            // needed.
            if (IsUpperTriangular)
            {
                diagonal = Vector<T>.CreateConstant(Math.Min(rows, columns), Operations<T>.One);
                if (rows <= columns)
                {
                    l = Matrix<T>.CreateDiagonal(diagonal);
                    u = overwriteMatrix ? this : Clone();
                }
                else
                {
                    // For a tall upper matrix, only the top square block is used as U, and L is a
                    // rectangular identity.
                    l = new DiagonalMatrix<T>(rows, columns, diagonal);
                    u = GetSubmatrix(0, columns - 1, 0, columns - 1);
                    if (!overwriteMatrix)
                        u = u.Clone();
                }
            }
            else if (IsUnitDiagonal)
            {
                diagonal = Vector<T>.CreateConstant(Math.Min(rows, columns), Operations<T>.One);
                if (rows >= columns)
                {
                    l = overwriteMatrix ? this : Clone();
                    u = Matrix<T>.CreateDiagonal(diagonal);
                }
                else
                {
                    u = new DiagonalMatrix<T>(rows, columns, diagonal);
                    l = GetSubmatrix(0, columns - 1, 0, columns - 1);
                    if (!overwriteMatrix)
                        l = l.Clone();
                }
            }
            else
            {
                // For a general lower matrix, L = M·D⁻¹ with a unit diagonal and U = D, where D is
                // the diagonal of M.
                var m = this;
                if (!overwriteMatrix)
                    m = (TriangularMatrix<T>)Clone();
                diagonal = m.GetDiagonal();
                if (rows >= columns)
                {
                    // The flag is cleared and then set, which leaves it on. The diagonal values
                    // stay in storage but are now read as ones.
                    m._storageOptions = m._storageOptions & ~ArrayAttributes.UnitDiagonal | ArrayAttributes.UnitDiagonal;
                    u = Matrix<T>.CreateDiagonal(diagonal);
                }
                else
                {
                    u = new DiagonalMatrix<T>(rows, columns, diagonal);
                    m = (TriangularMatrix<T>)GetSubmatrix(0, columns - 1, 0, columns - 1);
                }

                // Calculate the inverse diagonal and multiply it to m in place to avoid unnecessary copying
                int i = 0;
                // Divides each column below the diagonal by its diagonal entry. For example, a
                // column (4, 2, 6) with diagonal 4 becomes (1, 0.5, 1.5). It stops at the first
                // zero, where L cannot be formed this way.
                for (; i < diagonal.Length; i++)
                {
                    var diag = diagonal[i];
                    if (Operations<T>.IsZero(diag))
                        break;
                    var z = m.GetColumn(i, i + 1, rows - 1)
                        .MultiplyInPlace(Operations<T>.Reciprocal(diag));
                }
                l = m;

                // If our matrix is singular (that is, if we haven't been able to process 
                // the whole diagonal), we use the standard decomposition method.
                if (i < diagonal.Length - 1)
                {
                    var m1 = this.ToDenseMatrix();
                    return m1.GetLUDecomposition(true);
                }
            }
            return LUDecomposition<T>.Create(this, overwriteMatrix, pRow, l, u, pCol);
        }

        public override QRDecomposition<T> GetQRDecomposition(bool overwriteMatrix)
        {
            int rows = RowCount;
            int columns = ColumnCount;
            Matrix<T> q;
            Matrix<T> r = this;
            var p = new Permutation(columns);

            // An upper matrix is already R, and Q is the identity, with no column permutation.
            if (IsUpperTriangular)
            {
                if (!overwriteMatrix)
                {
                    r = r.Clone();
                }
                q = DiagonalMatrix<T>.CreateIdentity(rows);
                return QRDecomposition<T>.Create(this, overwriteMatrix, q, r, p);
            }
            else
            {
                // Lower matrices use the dense QR of a copy.
                var m = this.ToDenseMatrix();
                return m.GetQRDecomposition();
            }
        }
        #endregion

        #region Matrix properties
        public override bool IsSingular()
        {
            if (_storageOptions.IsUnitDiagonal)
                return false;
            int o = storage.Offset;
            // Walks the stored diagonal with stride leadingDimension + 1. Any zero entry makes the
            // triangular matrix singular.
            for (int i = 0; i < RowCount; i++) {
                if (Operations<T>.IsZero(storage.Values[o]))
                    return true;
                o += 1 + storage.LeadingDimension;
            }
            return false;
        }

        public override T GetDeterminant()
        {
            this.CheckInstance();

            var options = _storageOptions;
            // The determinant of a triangular matrix is the product of its diagonal. With a unit
            // diagonal that product is one.
            if (options.IsUnitDiagonal)
                return Operations<T>.One;

            var o = storage.Offset;
            // For example, a diagonal of (2, 3, 4) gives a determinant of 24.
            T det = storage.Values[storage.Offset];
            for (int i = 1; i < RowCount; i++)
            {
                o += storage.LeadingDimension + 1;
                det = Operations<T>.Multiply(det, storage.Values[o]);
            }
            return det;
        }

        public override Matrix<T> GetInverse(bool overwrite)
        {
            // Uses the default decomposition provider; overwrite lets it reuse this matrix's
            // storage.
            var decomposition = DecompositionProvider<T>.Default.Decompose(this, overwrite);
            return decomposition.GetInverse();
        }

        public override T EstimateConditionNumber()
        {
            var decomposition = DecompositionProvider<T>.Default.Decompose(this, false);
            return decomposition.EstimateConditionNumber();
        }
        #endregion

        #region Accessing matrix cell contents

        /// <summary>
        /// Forces the matrix instance itself to store its own copy of the stored values in column-major order.
        /// </summary>
        public override void CloneData()
        {
            CloneData(MatrixElementOrder.ColumnMajor);
        }

        /// <summary>
        /// Forces the matrix instance itself to store one representation of the stored values in the specified element order.
        /// </summary>
        /// <param name="elementOrder">The memory layout to be used.</param>
        /// <remarks>
        /// <para>
        /// This method ensures that the matrix values are stored in memory along the specified <see cref="MatrixElementOrder"/>.
        /// </para>
        /// </remarks>
        public void CloneData(MatrixElementOrder elementOrder)
        {
            // Row-major data is held as a column-major array with the dimensions swapped, and
            // marked with the Transposed flag below.
            var newStorage = elementOrder == MatrixElementOrder.ColumnMajor ? new Array2D<T>(RowCount, ColumnCount) : new Array2D<T>(ColumnCount, RowCount);
            // When the layout already matches, only the triangle is copied. The other triangle of
            // the new array stays at its default value.
            if (ElementOrder == elementOrder)
            {
                if (!_storageOptions.IsTransposed)
                    CoreImplementations<T>.LinearAlgebra.Copy(TriangleMode, RowCount, ColumnCount, storage, newStorage);
                else
                    CoreImplementations<T>.LinearAlgebra.Copy(IsUpperTriangular ? MatrixTriangle.Lower : MatrixTriangle.Upper, ColumnCount, RowCount, storage, newStorage);
            }
            else
            {
                if (!_storageOptions.IsTransposed)
                {
                    if (IsUpperTriangular)
                    {
                        // Each stored column of the upper triangle becomes a row of the new
                        // storage, which transposes the layout.
                        for (int j = 0; j < ColumnCount; j++)
                        {
                            CoreImplementations<T>.LinearAlgebra.Copy(
                              j + 1,
                              storage.Column(j),
                              newStorage.Row(j)
                              );
                        }
                    }
                    else
                    {
                        for (int j = 0; j < ColumnCount; j++)
                        {
                            CoreImplementations<T>.LinearAlgebra.Copy(
                              RowCount - j,
                              storage.ColumnFrom(j, j),
                              newStorage.RowFrom(j, j)
                              );
                        }
                    }
                }
                else
                {
                    if (IsUpperTriangular)
                    {
                        for (int i = 0; i < RowCount; i++)
                        {
                            CoreImplementations<T>.LinearAlgebra.Copy(
                              i + 1,
                              storage.Row(i),
                              newStorage.Column(i)
                              );
                        }
                    }
                    else
                    {
                        for (int i = 0; i < RowCount; i++)
                        {
                            CoreImplementations<T>.LinearAlgebra.Copy(
                              RowCount - i,
                              storage.RowFrom(i, i),
                              newStorage.ColumnFrom(i, i)
                              );
                        }
                    }
                }
            }
            // The old array is dropped only after the copy finishes, so any shared source is never
            // written to.
            storage = newStorage;
            // The flag marks row-major storage, and every accessor swaps indices when it is set.
            if (elementOrder == MatrixElementOrder.RowMajor)
                _storageOptions = _storageOptions | ArrayAttributes.Transposed;
            else
                _storageOptions = _storageOptions & ~ArrayAttributes.Transposed;
        }
        #endregion

        [SecurityCritical()]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (object.ReferenceEquals(info, null))
                throw new ArgumentNullException(nameof(info));

            // The base class writes the dimensions and storage attributes. Only the element values
            // are added here.
            base.GetObjectData(info, context);
            var array = ToArray();
            // Stores the values under the "values" key, which the deserialization constructor
            // reads back with leading dimension RowCount.
            info.AddValue("values", array, array.GetType());
        }

        /// <summary>
        /// Exposes the storage to the library's own code without copying it.
        /// </summary>
        internal Array2D<T> Storage => storage;

        #region Internal Classes
        /// <summary>
        /// The debugger shows rows, columns and the triangle flags instead of the raw storage
        /// fields.
        /// </summary>
        class DebuggerProxy
        {
            private TriangularMatrix<T> matrix;

            public DebuggerProxy(TriangularMatrix<T> matrix)
            {
                this.matrix = matrix;
            }

            public RowCollection<T> Rows => matrix.Rows;

            public ColumnCollection<T> Columns => matrix.Columns;

            public bool UnitDiagonal => matrix.IsUnitDiagonal;

            public bool UpperTriangle => matrix.IsUpperTriangular;

            public bool LowerTriangle => matrix.IsLowerTriangular;

            public MatrixTriangle TriangleMode => matrix.TriangleMode;
        }
        #endregion
    }
}
