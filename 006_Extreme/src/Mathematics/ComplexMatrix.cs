using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Complex;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Represents a matrix with complex components.
    /// </summary>
    [DebuggerTypeProxy(typeof(ComplexMatrix.MatrixProxy))]
    [DebuggerDisplay("{GetType().Name}, rows={this.rowCount}, columns={this.columnCount} ")]
    public abstract class ComplexMatrix :
                           ComplexLinearTransformation, IFormattable
    {
        /// <summary>
        /// The dimensions are internal so that related types in this assembly can read them
        /// directly. They are set only by the constructors here.
        /// </summary>
        internal int rowCount;
        internal int columnCount;

        /// <summary>
        /// Gets the component at the specified row and column without checking the indexes.
        /// </summary>
        /// <param name="row">The zero-based row index.</param>
        /// <param name="column">The zero-based column index.</param>
        public abstract DoubleComplex GetValue(int row, int column);

        /// <summary>
        /// Sets the component at the specified row and column without checking the indexes.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <param name="row">The zero-based row index.</param>
        /// <param name="column">The zero-based column index.</param>
        public abstract void SetValue(DoubleComplex value, int row, int column);

#region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexMatrix"/> class.
        /// </summary>
        /// <remarks>This constructor is used by subclasses.</remarks>
        protected ComplexMatrix(int rowCount, int columnCount)
        {
            this.rowCount = rowCount;
            this.columnCount = columnCount;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexMatrix"/> class
        /// with data from the specified <see cref="SerializationInfo"/>.
        /// </summary>
        /// <remarks>This constructor is used by subclasses.</remarks>
        protected ComplexMatrix(SerializationInfo info, StreamingContext context)
        {
            // Check for null parameters
            if (info == null)
            {
                ThrowException.ArgumentNull("info");
            }

            // These keys must match the names written in GetObjectData, or deserialization fails.
            this.rowCount = info.GetInt32("rows");
            this.columnCount = info.GetInt32("columns");
        }

#endregion

#region Static creator methods

        /// <summary>
        /// Creates a zero matrix with the specified number of rows and columns.
        /// </summary>
        /// <returns>A new zero matrix with the specified number of rows and
        /// columns.</returns>
        /// <exception cref="ArgumentOutOfRangeException">The parameter
        /// <paramref name="rowCount"/> or <paramref name="columnCount"/> is
        /// negative or zero.</exception>
        public static ComplexGeneralMatrix Create(int rowCount, int columnCount)
        {
            return new ComplexGeneralMatrix(rowCount, columnCount);
        }

        /// <summary>
        /// Creates a matrix containing the specified components.
        /// </summary>
        /// <param name="components">A two-dimensional array containing the
        /// components of the matrix.</param>
        /// <exception cref="EmptyArrayException">The specified array is empty.
        /// </exception>
        /// <exception cref="ArgumentNullException"><paramref name="components"/>
        /// is null.</exception>
        /// <remarks>The created matrix uses a reference to the specified
        /// array to store its components. Changes to any component of
        /// the matrix will modify the array specified in the constructor.
        /// Similarly, changing elements of the array will change the corresponding
        /// component in the matrix.
        /// This is done for efficiency.</remarks>
        public static ComplexGeneralMatrix Create(DoubleComplex[,] components)
        {
            return new ComplexGeneralMatrix(components);
        }

        /// <summary>
        /// Creates a matrix containing the specified components.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="components">An array containing the components of the matrix.</param>
        /// <param name="elementOrder">The order in which the components are
        /// stored in the array. </param>
        /// <exception cref="ArgumentNullException"><paramref name="components"/>
        /// is null.</exception>
        /// <returns>A new ComplexGeneralMatrix containing the specified components.</returns>
        /// <exception cref="DimensionMismatchException"> The length of the
        /// component array is smaller than or equal to <paramref name="rowCount"/> * <paramref name="columnCount"/>
        /// </exception>
        /// <remarks>The created matrix uses a reference to the specified
        /// array to store its components. Changes to any component of
        /// the matrix will modify the array specified in the constructor.
        /// Similarly, changing elements of the array will change the corresponding
        /// component in the matrix. This is done for efficiency. </remarks>
        public static ComplexGeneralMatrix Create(int rowCount, int columnCount,
            DoubleComplex[] components, MatrixElementOrder elementOrder)
        {
            return new ComplexGeneralMatrix(rowCount, columnCount, components, elementOrder);
        }

        /// <summary>
        /// Creates a matrix containing the specified components.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="components">An array containing the components of the matrix.</param>
        /// <param name="elementOrder">The order in which the components are
        /// stored in the array. </param>
        /// <param name="reuseComponentArray">If true, the new matrix will store a reference to the
        /// specified component array; if false, the component values are copied, and
        /// an internal reference is stored to the copied array.</param>
        /// <exception cref="ArgumentNullException"><paramref name="components"/>
        /// is null.</exception>
        /// <returns>A new ComplexGeneralMatrix containing the specified components.</returns>
        /// <exception cref="DimensionMismatchException"> The length of the
        /// component array is smaller than or equal to <paramref name="rowCount"/> * <paramref name="columnCount"/>
        /// </exception>
        /// <remarks>If the reuseComponentArray parameter is true, the created matrix
        /// uses a reference to the specified array to store its components.
        /// Changes to any component of the matrix will modify the array specified.
        /// Similarly, changing elements of the array will change the corresponding
        /// component in the matrix. This is done for efficiency. </remarks>
        public static ComplexGeneralMatrix Create(int rowCount, int columnCount,
            DoubleComplex[] components, MatrixElementOrder elementOrder,
            bool reuseComponentArray)
        {
            return new ComplexGeneralMatrix(rowCount, columnCount, components,
                elementOrder, reuseComponentArray);
        }

        /// <summary>
        /// Creates a matrix containing the specified components.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="components">An array containing the components of the matrix.</param>
        /// <param name="offset">The offset into the component array to the first
        /// matrix component.</param>
        /// <param name="stride">The difference between the addresses of
        /// matrix components in two consecutive rows (for row-major ordering) or
        /// columns (for column-major ordering).</param>
        /// <param name="elementOrder">The order in which the components are
        /// stored in the array. </param>
        /// <exception cref="ArgumentNullException"><paramref name="components"/>
        /// is null.</exception>
        /// <returns>A new ComplexGeneralMatrix containing the specified components.</returns>
        /// <exception cref="DimensionMismatchException"> The length of the
        /// component array is smaller than or equal to <paramref name="rowCount"/> * <paramref name="columnCount"/>
        /// </exception>
        /// <remarks>The created matrix uses a reference to the specified
        /// array to store its components. Changes to any component of
        /// the matrix will modify the array specified in the constructor.
        /// Similarly, changing elements of the array will change the corresponding
        /// component in the matrix. This is done for efficiency. </remarks>
        public static ComplexGeneralMatrix Create(int rowCount, int columnCount,
            DoubleComplex[] components, int offset, int stride,
            MatrixElementOrder elementOrder)
        {
            return new ComplexGeneralMatrix(rowCount, columnCount, components, 
                offset, stride, elementOrder);
        }

        /// <summary>
        /// Creates a matrix with the specified number of rows and columns,
        /// with all components set to the specified value.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="value">The value all components should be set to.</param>
        /// <returns>A new matrix with the specified number of rows and
        /// columns, with components set to the specified value.</returns>
        /// <exception cref="ArgumentOutOfRangeException">The parameter
        /// <paramref name="rowCount"/> or <paramref name="columnCount"/> is
        /// negative or zero.</exception>
        public static ComplexGeneralMatrix Create(int rowCount, int columnCount,
            DoubleComplex value)
        {
            return new ComplexGeneralMatrix(rowCount, columnCount, value);
        }

#region Hermitian matrix creators

        /// <summary>
        /// Creates an Hermitian matrix of the specified dimension.
        /// </summary>
        /// <remarks>
        /// The matrix is optimized for high performance operations rather than
        /// for low memory usage.
        /// </remarks>
        public static ComplexHermitianMatrix CreateHermitian(int dimension)
        {
            return new ComplexHermitianMatrix(dimension);
        }

        /// <summary>
        /// Creates a packed Hermitian matrix of the specified dimension, 
        /// copying the matrix components from the specified array.
        /// </summary>
        /// <param name="data">
        /// An array containing the matrix components of the Hermitian part specified
        /// by the <paramref name="triangleMode"/> parameter. The length
        /// of the array must be at least (<paramref name="dimension"/> * (<paramref name="dimension"/> + 1)) / 2.
        /// The Hermitian part of the matrix is stored
        /// in column-major order.
        /// </param>
        /// <remarks>
        /// The components are copied from the specified array.
        /// The matrix is optimized for low memory storage rather than for high performance operations.
        /// </remarks>
        public static ComplexHermitianMatrix CreateHermitian(int dimension, DoubleComplex[] data, MatrixTriangleMode triangleMode)
        {
            return new ComplexHermitianMatrix(dimension, data, triangleMode);
        }

        /// <summary>
        /// Creates a packed Hermitian matrix of the specified dimension,
        /// using the specified array as the matrix data.
        /// </summary>
        /// <param name="data">
        /// An array containing the matrix components of the Hermitian part specified
        /// by the <paramref name="triangleMode"/> parameter. The length
        /// of the array must be at least (<paramref name="dimension"/> * (<paramref name="dimension"/> + 1)) / 2.
        /// The Hermitian part of the matrix is stored
        /// in column-major order.
        /// </param>
        /// <param name="reuseComponentArray">
        /// If true, the new matrix will store a reference to the
        /// specified component array; if false, the component values are copied, and
        /// an internal reference is stored to the copied array.
        /// </param>
        /// <remarks>
        /// If the <paramref name="reuseComponentArray"/> parameter is true, the array itself is used to store the matrix components;
        /// changes to the created matrix is reflected directly in the array. Similarly,
        /// changes to the array elements are reflected by the created symmetric matrix.
        /// The matrix is optimized for low memory storage rather than for high performance operations.
        /// </remarks>
        public static ComplexHermitianMatrix CreateHermitian(int dimension, DoubleComplex[] data, MatrixTriangleMode triangleMode, bool reuseComponentArray)
        {
            return new ComplexHermitianMatrix(dimension, data, triangleMode, reuseComponentArray);
        }

#endregion

#region Triangular matrix creators

        /// <summary>
        /// Creates a zero upper triangular matrix of the specified dimension.
        /// </summary>
        /// <param name="rowCount">The row and column dimension of the matrix.</param>
        public static ComplexTriangularMatrix CreateUpperTriangular(int rowCount)
        {
            return new ComplexTriangularMatrix(MatrixTriangleMode.Upper, rowCount);
        }

        /// <summary>
        /// Creates a zero upper triangular matrix of the specified dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        public static ComplexTriangularMatrix CreateUpperTriangular(int rowCount, int columnCount)
        {
            return new ComplexTriangularMatrix(MatrixTriangleMode.Upper, rowCount, columnCount);
        }

        /// <summary>
        /// Creates an upper triangular matrix of the specified dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="diagonal">The diagonal mode. <see cref="MatrixDiagonalMode.Unit"/>
        /// specifies that the diagonal contains only 1's; 
        /// <see cref="MatrixDiagonalMode.Unconstrained"/> specifies that the matrix may have non-zero
        /// components in the diagonal.</param>
        public static ComplexTriangularMatrix CreateUpperTriangular(int rowCount, int columnCount, 
            MatrixDiagonalMode diagonal)
        {
            return new ComplexTriangularMatrix(MatrixTriangleMode.Upper, rowCount, columnCount, diagonal);
        }

        /// <summary>
        /// Creates a triangular matrix of the specified dimensions using the specified array.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="data">
        /// The array used as a data store for the matrix; the length must match
        /// or be larger than (<paramref name="rowCount"/> * <paramref name="columnCount"/> + min(<paramref name="rowCount"/>, <paramref name="columnCount"/>)) / 2.
        /// </param>
        /// <param name="order">
        /// <see cref="MatrixElementOrder.RowMajor"/>: Array elements are stored
        /// row by row in <paramref name="data"/>.<br/><see cref="MatrixElementOrder.ColumnMajor"/>:
        /// Array elements are stored column by column in <paramref name="data"/>.
        /// </param>
        /// <remarks>
        /// The array itself will be used as the data store for the matrix; changes to the
        /// matrix values will be reflected by the array, and vice versa.
        /// </remarks>
        public static ComplexTriangularMatrix CreateUpperTriangular(int rowCount, int columnCount, DoubleComplex[] data,
            MatrixElementOrder order)
        {
            return new ComplexTriangularMatrix(MatrixTriangleMode.Upper,
                rowCount, columnCount, data, order);
        }

        /// <summary>
        /// Creates a upper triangular matrix of the specified dimensions using the specified array.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="data">
        /// The array used as a data store for the matrix; the length must match
        /// or be larger than (<paramref name="rowCount"/> * <paramref name="columnCount"/> + min(<paramref name="rowCount"/>, <paramref name="columnCount"/>)) / 2.
        /// </param>
        /// <param name="diagonal">The diagonal mode. <see cref="MatrixDiagonalMode.Unit"/>
        /// specifies that the diagonal contains only 1's; 
        /// <see cref="MatrixDiagonalMode.Unconstrained"/> specifies that the matrix may have non-zero values in the diagonal.</param>
        /// <param name="order">
        /// <see cref="MatrixElementOrder.RowMajor"/>: Array elements are stored
        /// row by row in <paramref name="data"/>.<br/><see cref="MatrixElementOrder.ColumnMajor"/>:
        /// Array elements are stored column by column in <paramref name="data"/>.
        /// </param>
        /// <param name="reuseComponentArray">
        /// If true, the new matrix will store a reference to the
        /// specified component array; if false, the component values are copied, and
        /// an internal reference is stored to the copied array.
        /// </param>
        /// <remarks>
        /// If the <paramref name="reuseComponentArray"/> parameter is true, the array itself is used to store the matrix components;
        /// changes to the created matrix is
        /// reflected directly in the array. Similarly,
        /// changes to the array elements are reflected by the created triangular matrix.
        /// </remarks>
        public static ComplexTriangularMatrix CreateUpperTriangular(int rowCount, int columnCount, DoubleComplex[] data,
            MatrixDiagonalMode diagonal, MatrixElementOrder order, bool reuseComponentArray)
        {
            return new ComplexTriangularMatrix(MatrixTriangleMode.Upper,
                rowCount, columnCount, data, diagonal, order, reuseComponentArray);
        }

        /// <summary>
        /// Creates a zero lower triangular matrix of the specified dimension.
        /// </summary>
        /// <param name="rowCount">The row and column dimension of the matrix.</param>
        public static ComplexTriangularMatrix CreateLowerTriangular(int rowCount)
        {
            return new ComplexTriangularMatrix(MatrixTriangleMode.Lower, rowCount);
        }

        /// <summary>
        /// Creates a zero lower triangular matrix of the specified dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        public static ComplexTriangularMatrix CreateLowerTriangular(int rowCount, int columnCount)
        {
            return new ComplexTriangularMatrix(MatrixTriangleMode.Lower, rowCount, columnCount);
        }

        /// <summary>
        /// Creates a lower triangular matrix of the specified dimensions.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="diagonal">The diagonal mode.</param>
        public static ComplexTriangularMatrix CreateLowerTriangular(int rowCount, int columnCount, 
            MatrixDiagonalMode diagonal)
        {
            return new ComplexTriangularMatrix(MatrixTriangleMode.Lower, rowCount, columnCount, diagonal);
        }

        /// <summary>
        /// Creates a lower triangular matrix of the specified dimensions using the specified array.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="data">
        /// The array used as a data store for the matrix; the length must match
        /// or be larger than (<paramref name="rowCount"/> * <paramref name="columnCount"/> + min(<paramref name="rowCount"/>, <paramref name="columnCount"/>)) / 2.
        /// </param>
        /// <param name="order">
        /// <see cref="MatrixElementOrder.RowMajor"/>: Array elements are stored
        /// row by row in <paramref name="data"/>.<br/><see cref="MatrixElementOrder.ColumnMajor"/>:
        /// Array elements are stored column by column in <paramref name="data"/>.
        /// </param>
        /// <remarks>
        /// The array itself will be used as the data store for the matrix; changes to the
        /// matrix values will be reflected by the array, and vice versa.
        /// </remarks>
        public static ComplexTriangularMatrix CreateLowerTriangular(int rowCount, int columnCount, DoubleComplex[] data,
            MatrixElementOrder order)
        {
            return new ComplexTriangularMatrix(MatrixTriangleMode.Lower,
                rowCount, columnCount, data, order);
        }
        
        /// <summary>
        /// Creates a lower triangular matrix of the specified dimensions using the specified array.
        /// </summary>
        /// <param name="rowCount">The number of rows.</param>
        /// <param name="columnCount">The number of columns.</param>
        /// <param name="data">
        /// The array used as a data store for the matrix; the length must match
        /// or be larger than (<paramref name="rowCount"/> * <paramref name="columnCount"/> + min(<paramref name="rowCount"/>, <paramref name="columnCount"/>)) / 2.
        /// </param>
        /// <param name="diagonal">The diagonal mode. <see cref="MatrixDiagonalMode.Unit"/>
        /// specifies that the diagonal contains only 1's; 
        /// <see cref="MatrixDiagonalMode.Unconstrained"/> specifies that the matrix may have non-zero values in the diagonal.</param>
        /// <param name="order">
        /// <see cref="MatrixElementOrder.RowMajor"/>: Array elements are stored
        /// row by row in <paramref name="data"/>.<br/><see cref="MatrixElementOrder.ColumnMajor"/>:
        /// Array elements are stored column by column in <paramref name="data"/>.
        /// </param>
        /// <param name="reuseComponentArray">
        /// If true, the new matrix will store a reference to the
        /// specified component array; if false, the component values are copied, and
        /// an internal reference is stored to the copied array.
        /// </param>
        /// <remarks>
        /// If the <paramref name="reuseComponentArray"/> parameter is true, the array itself is used to store the matrix components;
        /// changes to the created matrix is
        /// reflected directly in the array. Similarly,
        /// changes to the array elements are reflected by the created triangular matrix.
        /// </remarks>
        public static ComplexTriangularMatrix CreateLowerTriangular(int rowCount, int columnCount, DoubleComplex[] data,
            MatrixDiagonalMode diagonal, MatrixElementOrder order, bool reuseComponentArray)
        {
            return new ComplexTriangularMatrix(MatrixTriangleMode.Lower,
                rowCount, columnCount, data, diagonal, order, reuseComponentArray);
        }

#endregion

#endregion

#region Properties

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
        /// Gets the order in which matrix components are stored in the matrix'
        /// internal array, or <see cref="MatrixElementOrder.NotApplicable"/> if
        /// the matrix doesn't store all components.
        /// </summary>
        /// <value>The component order of elements in the matrix internal array.
        /// </value>
        public virtual MatrixElementOrder ElementOrder
        {
            get
            { return MatrixElementOrder.NotApplicable; }
        }

#endregion

#region GetComponents() methods

        /// <summary>
        /// Returns the matrix components in column-major order in an
        /// array.
        /// </summary>
        public DoubleComplex[] GetComponents()
        {
            return GetComponents(MatrixElementOrder.ColumnMajor);
        }

        /// <summary>
        /// Returns the matrix components in order of the specified
        /// storage mode in an array.
        /// </summary>
        public virtual DoubleComplex[] GetComponents(MatrixElementOrder elementOrder)
        {
            // The array always holds every component, rowCount * columnCount of them, even for
            // types that store fewer, because values are read back through GetValue. Any order
            // other than ColumnMajor is written row by row.
            DoubleComplex[] components = new DoubleComplex[rowCount * columnCount];
            int index = 0;
            if (elementOrder == MatrixElementOrder.ColumnMajor)
            {
                for (int c = 0; c < columnCount; c++)
                {
                    for (int r = 0; r < rowCount; r++)
                    {
                        components[index++] = GetValue(r, c);
                    }
                }
            }
            else
            {
                for (int r = 0; r < rowCount; r++)
                {
                    for (int c = 0; c < columnCount; c++)
                    {
                        components[index++] = GetValue(r, c);
                    }
                }
            }
            return components;
        }

#endregion
        
        /// <summary>
        /// Returns the main diagonal.
        /// </summary>
        /// <value>A vector whose components are the components belonging
        /// to the main diagonal.</value>
        /// <remarks>
        /// The returned vector is a reference to the components in the diagonal;
        /// changes to the vector have immediate effect on this matrix.
        /// </remarks>
        public ComplexVector GetDiagonal()
        {
            return GetDiagonal(0);
        }

        /// <summary>
        /// Returns the diagonal with the specified index.
        /// </summary>
        /// <value>A vector whose components are the components belonging
        /// to the diagonal specified by <paramref name="index"/>.</value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The absolute value of the specified <paramref name="index"/> is larger than the
        /// number of columns (if positive) or the number of rows (if negative).
        /// </exception>
        /// <remarks>
        /// The returned vector is a reference to the components in the diagonal;
        /// changes to the vector have immediate effect on this matrix.
        /// </remarks>
        public virtual ComplexVector GetDiagonal(int index)
        {
            // The bounds are inclusive. An index equal to columnCount, or to -rowCount, passes
            // this check and reaches ComplexDiagonalVector.
            if (index > columnCount || index < -rowCount)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            // The diagonal is a view over this matrix, not a copy. Writes through it change the
            // matrix.
            return new ComplexDiagonalVector(this, index);
        }
        
        /// <summary>
        /// Calculates the sum of the main diagonal elements, also known as the trace.
        /// </summary>
        /// <returns>The sum of the main diagonal components.</returns>
        public DoubleComplex Trace()
        {
            DoubleComplex trace = DoubleComplex.Zero; 
            var diagonal = GetDiagonal();
            for (int i = 0; i < diagonal.Length; i++)
            {
                // The main diagonal has min(rowCount, columnCount) entries, so a 2x3 matrix sums
                // two values.
                trace += diagonal.GetValue(i);
            }
            return trace;
        }

#region Component access properties and methods

        public virtual bool IsComponentWritable(int row, int column)
        {
            try
            {
                // The component is written back with its own value. A component that cannot be
                // stored throws ComponentReadOnlyException and reports false. As a result, a
                // writable component is actually written once by this check, with an unchanged
                // value.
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
        /// Gets or sets the component at the specified row and column.
        /// </summary>
        /// <param name="row">The zero-based row index of the matrix component.</param>
        /// <param name="column">The zero-based column index of the matrix component.</param>
        /// <value>The component at the specified row and column.</value>
        /// <exception cref="ArgumentOutOfRangeException">The parameter
        /// <paramref name="row"/> or <paramref name="column"/> is outside the valid range.</exception>
        public DoubleComplex this[int row, int column]
        {
            get
            {
                if (row < 0 || row >= this.rowCount)
                {
                    ThrowException.ArgumentOutOfRange("row");
                }
                if (column < 0 || column >= this.columnCount)
                {
                    ThrowException.ArgumentOutOfRange("column");
                }
                return GetValue(row, column);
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
                SetValue(value, row, column);
            }
        }

        /// <summary>
        /// Returns a vector over the part of a row of this instance specified by the given row index and column range.
        /// </summary>
        /// <param name="row">The row index of the row of this instance to access.</param>
        /// <param name="columnRange">The column range of the row of this instance to access.</param>
        public ComplexVector this[int row, Range columnRange]
        {
            get { return GetRow(row, columnRange); }
            set
            {
                if (value == null)
                {
                    ThrowException.ArgumentNull("value");
                }
                ComplexVector rowPart = GetRow(row, columnRange);
                // Lengths must match exactly. A shorter value would otherwise fill only part of
                // the range.
                if (rowPart.Length != value.Length)
                {
                    ThrowException.LengthMismatch("range");
                }
                value.CopyTo(rowPart);
            }
        }

        /// <summary>
        /// Gets or sets a submatrix of this instance specified by given row range and column range.
        /// </summary>
        /// <param name="rowRange">The row range of the submatrix to access.</param>
        /// <param name="columnRange">The column range of the submatrix to access.</param>
        public ComplexMatrix this[Range rowRange, Range columnRange]
        {
            get { return GetSubmatrix(rowRange, columnRange); }
            set
            {
                if (value == null)
                {
                    ThrowException.ArgumentNull("value");
                }
                // The target view is fetched once for the size checks and again for the copy. Both
                // calls describe the same region.
                ComplexMatrix range = GetSubmatrix(rowRange, columnRange);
                if (range.rowCount != value.rowCount)
                {
                    throw Matrix.RowMismatchException("value", "range");
                }
                if (range.columnCount != value.columnCount)
                {
                    throw Matrix.ColumnMismatchException("value", "range");
                }
                value.CopyTo(GetSubmatrix(rowRange, columnRange));
            }
        }

        /// <summary>
        /// Gets or sets a vector over the part of a column of this instance specified by the given column index and row range.
        /// </summary>
        /// <param name="rowRange">The row range of the column of this instance to access.</param>
        /// <param name="column">The column index of the column of this instance to access.</param>
        public ComplexVector this[Range rowRange, int column]
        {
            get { return GetColumn(column, rowRange); }
            set
            {
                if (value == null)
                {
                    ThrowException.ArgumentNull("value");
                }
                ComplexVector colPart = GetColumn(column, rowRange);
                if (colPart.Length != value.Length)
                {
                    ThrowException.LengthMismatch("range");
                }
                value.CopyTo(colPart);
            }
        }
#endregion
        
        /// <summary>
        /// Clones the data of the matrix.
        /// This method is called by methods that create copies of a matrix.
        /// </summary>
        /// <remarks>
        /// The base implementation of this method will throw an exception; subclasses
        /// should override the method to provide a copy method that will clone
        /// the matrix data. Subclasses that do not store data internally should
        /// not override the method.
        /// </remarks>
        public virtual void CloneData()
        {
            ThrowException.InvalidOperation();
        }

#region Copying methods

        /// <summary>
        /// Copies the components of the matrix to the specified matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        public virtual ComplexMatrix CopyTo(ComplexMatrix matrix)
        {
            // Check for null pointer
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            if (this.rowCount > matrix.rowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix",
                    Resources.GetString("dimensionMismatchNotEnoughRows"));
            }
            if (this.columnCount > matrix.columnCount)
            {
                throw new DimensionMismatchException(DimensionType.Column, "matrix",
                    Resources.GetString("dimensionMismatchNotEnoughColumns"));
            }

            // The target's columns are walked in step with this matrix's columns. The target may
            // be larger, which the checks above allow. Its extra columns are left as they were,
            // and each column copy writes only the first rowCount entries.
            IEnumerator enumerator = matrix.Columns.GetEnumerator();
            foreach (ComplexVector vector in Columns)
            {
                enumerator.MoveNext();
                var matrixVector = (ComplexVector)enumerator.Current;
                vector.CopyTo(matrixVector);
            };
            return matrix;
        }

#endregion

#region Copy and clone methods

        /// <summary>
        /// Returns a new instance of the <see cref="ComplexMatrix"/> class that has the same values as this matrix.
        /// </summary>
        /// <returns>
        /// A new <see cref="ComplexMatrix"/> instance that is a copy of this matrix.
        /// </returns>
        /// <remarks>
        /// The components are cloned, i.e. copies of them are made.
        /// </remarks>
        /// <remarks>If the specific matrix type does not implement <see cref="ICloneable"/>,
        /// this method invokes the <see cref="ShallowCopy"/> method to create a copy
        /// of the matrix, and then the <see cref="CloneData"/> method is called on
        /// the copy.
        /// </remarks>
        public ComplexMatrix Clone()
        {
            ICloneable cloneableMatrix = this as ICloneable;
            if (cloneableMatrix != null)
            {
                return (ComplexMatrix)cloneableMatrix.Clone();
            }
            // This is the fallback for types without ICloneable. The shallow copy still shares
            // storage with this matrix until CloneData replaces it. The base CloneData throws
            // InvalidOperationException, so a subclass that neither implements ICloneable nor
            // overrides CloneData cannot be cloned.
            ComplexMatrix matrix = this.ShallowCopy();
            matrix.CloneData();
            return matrix;
        }

        public ComplexGeneralMatrix AsGeneralMatrix()
        {
            // A matrix that already is general is returned as the same instance, with no copy.
            // Changes to the result then change this matrix, unlike ToGeneralMatrix.
            ComplexGeneralMatrix generalMatrix = this as ComplexGeneralMatrix;
            // This comparison goes through the ComplexMatrix == operator, which treats a null left
            // side by reference.
            if (generalMatrix != (ComplexGeneralMatrix)null)
            {
                return generalMatrix;
            }
            return ToGeneralMatrix();
        }

        /// <summary>
        /// Converts the matrix to a complex general matrix,
        /// which stores all the matrix components.
        /// </summary>
        /// <returns>
        /// A new instance of the <see cref="ComplexGeneralMatrix"/> class
        /// with the same values as this instance.
        /// </returns>
        public ComplexGeneralMatrix ToGeneralMatrix()
        {
            // This is always a new, independent matrix. Columns are copied one at a time through
            // views, so types with implicit zeros or mirrored parts are expanded in full.
            ComplexGeneralMatrix matrix = new ComplexGeneralMatrix(rowCount, columnCount);
            int index = 0;
            foreach (ComplexVector column in matrix.Columns)
            {
                GetColumn(index++).CopyTo(column);
            }
            return matrix;
        }

        /// <summary>
        /// Creates a copy of the matrix without copying the
        /// component data.
        /// </summary>
        /// <returns>A copy of the matrix. The copy will share
        /// the component data with the original matrix.</returns>
        /// <remarks>This method simply invokes the <see cref="Object.MemberwiseClone"/> method
        /// to create the copy. </remarks>
        public ComplexMatrix ShallowCopy()
        {
            // MemberwiseClone copies only field references. Any storage array stays shared with
            // this matrix.
            return (ComplexMatrix)this.MemberwiseClone();
        }
        #endregion

#region Enumerator methods

        /// <summary>
        /// Returns an enumerator that iterates through the rows of the matrix.
        /// </summary>
        /// <returns>A <see cref="ComplexVector">ComplexVector</see> iterating through the rows of the matrix.
        /// </returns>
        /// <remarks>
        /// Changing the components (for example when using a <see cref="ComplexVector.Normalize">normalization</see> method) will change the corresponding matrix components.
        /// </remarks>
        [Obsolete("Use Rows.GetEnumerator() instead.")]
        public virtual IEnumerator<ComplexVector> GetRowEnumerator()
        {
            return new ComplexMatrixRowEnumerator(this);
        }

        /// <summary>
        /// Returns a collection of the rows of the matrix.
        /// </summary>
        /// <returns>A <see cref="ComplexRowCollection">ComplexRowCollection</see> of the rows of the matrix.
        /// </returns>
        /// <remarks>
        /// Changing the components (for example when using a <see cref="ComplexVector.Normalize">normalization</see> method) will change the corresponding matrix components.
        /// </remarks>
        public ComplexRowCollection Rows
        {
            get { return new ComplexRowCollection(this); }
        }

        /// <summary>
        /// Returns a collection of the columns of the matrix.
        /// </summary>
        /// <returns>A <see cref="ComplexColumnCollection">ComplexColumnCollection</see> of the columns of the matrix.
        /// </returns>
        /// <remarks>
        /// Changing the components (for example when using a <see cref="ComplexVector.Normalize()">normalization</see> method) will change the corresponding matrix components.
        /// </remarks>
        public ComplexColumnCollection Columns
        {
            get { return new ComplexColumnCollection(this); }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the columns of the matrix.
        /// </summary>
        /// <returns>A <see cref="ComplexVector">ComplexVector</see> iterating through the columns of the matrix.
        /// </returns>
        /// <remarks>
        /// Changing the components (for example when using a <see cref="ComplexVector.Normalize">normalization</see> method) will change the corresponding matrix components.
        /// </remarks>
        [Obsolete("Use Columns.GetEnumerator() instead.")]
        public virtual IEnumerator<ComplexVector> GetColumnEnumerator()
        {
            return new ComplexMatrixColumnEnumerator(this);
        }

        private struct ComplexMatrixRowEnumerator : IEnumerator<ComplexVector>
        {
            private ComplexMatrix matrix;
            private int row;

            public ComplexMatrixRowEnumerator(ComplexMatrix m)
            {
                this.matrix = m;
                // Enumeration starts before the first row, so MoveNext must be called before
                // Current.
                row = -1;
            }
            public void Reset()
            {
                row = -1;
            }
            #region IEnumerator Members

            public bool MoveNext()
            {
                row++;
                // The position is clamped to rowCount. Repeated MoveNext calls keep returning
                // false, and Current keeps reporting that enumeration has finished.
                if (row >= matrix.rowCount)
                {
                    row = matrix.rowCount;
                    return false;
                }
                return true;
            }

            object IEnumerator.Current
            {
                get
                {
                    // Any index failure is turned into an enumerator state error. A position of -1
                    // means MoveNext has not been called; any other position means the end has
                    // been passed.
                    try
                    {
                        return matrix.GetRow(row, 0, matrix.columnCount - 1, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        if (this.row < 0)
                        {
                            throw Messages.EnumNotStartedException();
                        }
                        throw Messages.EnumFinishedException();
                    }
                }
            }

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
                        if (this.row < 0)
                        {
                            throw Messages.EnumNotStartedException();
                        }
                        throw Messages.EnumFinishedException();
                    }
                }
            }

            #endregion
            #region IDisposable Members
            public void Dispose()
            {
            }
            #endregion

        }

        private struct ComplexMatrixColumnEnumerator : IEnumerator<ComplexVector>
        {
            private ComplexMatrix matrix;
            private int column;

            public ComplexMatrixColumnEnumerator(ComplexMatrix m)
            {
                this.matrix = m;
                column = -1;
            }

            public void Reset()
            {
                column = -1;
            }

            #region IEnumerator Members

            public bool MoveNext()
            {
                column++;
                // Enumeration ends when the position reaches columnCount.
                if (column == matrix.columnCount)
                {
                    return false;
                }
                return true;
            }

            object System.Collections.IEnumerator.Current
            {
                get
                {
                    // As with rows, a failed column lookup is reported as not started or finished,
                    // depending on whether the position is still -1.
                    try
                    {
                        return matrix.GetColumn(column, 0, matrix.rowCount - 1, 1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        if (this.column < 0)
                        {
                            throw Messages.EnumNotStartedException();
                        }
                        throw Messages.EnumFinishedException();
                    }
                }
            }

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
                        if (this.column < 0)
                        {
                            throw Messages.EnumNotStartedException();
                        }
                        throw Messages.EnumFinishedException();
                    }
                }
            }

            #endregion
            #region IDisposable Members

            public void Dispose()
            {
            }
            #endregion
        }

#endregion

#region Shared access methods

        #region Row access methods

        /// <summary>
        /// Returns a vector over a row of this instance specifed by the given row index.
        /// </summary>
        /// <param name="row">The row index of the row of this instance to access.</param>
        public ComplexVector GetRow(int row)
        {
            return GetRow(row, 0, columnCount - 1, 1);
        }

        /// <summary>
        /// Returns a vector over a subrow of a row of this instance specified by the given row index and column bounds.
        /// </summary>
        /// <param name="row">The row index of the row of this instance to access.</param>
        /// <param name="startColumn">The starting column index of the subrow to access.</param>
        /// <param name="endColumn">The ending column index of the subrow to access.</param>
        public ComplexVector GetRow(int row, int startColumn, int endColumn)
        {
            return GetRow(row, startColumn, endColumn, 1);
        }

        /// <summary>
        /// Returns a vector over a strided subrow of a row of this instance specified by the given row index and column range.
        /// </summary>
        /// <param name="row">The row index of the row of this instance to access.</param>
        /// <param name="columnRange">The column range specifying the subrow to access.</param>
        public ComplexVector GetRow(int row, Range columnRange)
        {
            // Range.All expands to the whole row with stride one. Other ranges must have both ends
            // inside the columns; the stride is passed on unchecked.
            if (columnRange == Range.All)
            {
                return GetRow(row, 0, columnCount - 1, 1);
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
            return GetRow(row, columnRange.StartIndex, columnRange.EndIndex, columnRange.Stride);
        }

        /// <summary>
        /// Returns a vector over a strided subrow of a row of this instance specified by the given row index, subrow start, subrow end, and subrow stride.
        /// </summary>
        /// <param name="row">The row index of the row of this instance to access.</param>
        /// <param name="startColumn">The starting column index of the subrow to access.</param>
        /// <param name="endColumn">The ending column index of the subrow to access.</param>
        /// <param name="columnStride">The column stride of the subrow to access.</param>
        public virtual ComplexVector GetRow(int row, int startColumn, int endColumn, int columnStride)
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
            return new ComplexRowVector(this, row, startColumn, endColumn, columnStride, false);
        }

        #endregion

        #region Column access methods

        /// <summary>
        /// Returns a vector over a column of this instance specifed by the given column index.
        /// </summary>
        /// <param name="column">The column index of the column of this instance to access.</param>
        public ComplexVector GetColumn(int column)
        {
            return GetColumn(column, 0, rowCount - 1, 1);
        }

        /// <summary>
        /// Returns a vector over a subcolumn of a column of this instance specified by the given column index and row bounds.
        /// </summary>
        /// <param name="column">The column index of the column of this instance to access.</param>
        /// <param name="startRow">The starting row index of the subcolumn to access.</param>
        /// <param name="endRow">The ending row index of the subcolumn to access.</param>
        public ComplexVector GetColumn(int column, int startRow, int endRow)
        {
            return GetColumn(column, startRow, endRow, 1);
        }

        /// <summary>
        /// Returns a vector over a strided subcolumn of a column of this instance specified by the given column index, subcolumn start, subcolumn end, and subcolumn stride.
        /// </summary>
        /// <param name="column">The column index of the column of this instance to access.</param>
        /// <param name="startRow">The starting row index of the subcolumn to access.</param>
        /// <param name="endRow">The ending row index of the subcolumn to access.</param>
        /// <param name="rowStride">The row stride of the subcolumn to access.</param>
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
            return new ComplexColumnVector(this, column, startRow, endRow, rowStride, false);
        }

        /// <summary>
        /// Returns a vector over a strided subcolumn of a column of this instance specified by the given column index and row range.
        /// </summary>
        /// <param name="column">The column index of the column of this instance to access.</param>
        /// <param name="rowRange">The row range specifying the subcolumn to access.</param>
        public ComplexVector GetColumn(int column, Range rowRange)
        {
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
            }
            return GetColumn(column, rowRange.StartIndex, rowRange.EndIndex, rowRange.Stride);
        }

        #endregion

        #region Submatrix access methods
        /// <summary>
        /// Returns a submatrix over the given range of rows and columns of this instance with the specified transposition.
        /// </summary>
        /// <param name="rowRange">The row range of the submatrix to access.</param>
        /// <param name="columnRange">The column range of the submatrix to access.</param>
        /// <param name="transposeOperation">A <see cref="TransposeOperation"/> specifying the transposition state of the submatrix to access.</param>
        public ComplexMatrix GetSubmatrix(Range rowRange, Range columnRange, TransposeOperation transposeOperation)
        {
            if (rowRange == Range.All)
            {
                // Range.All is replaced by an explicit full range so that both forms reach the
                // same index overload.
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
            return GetSubmatrix(rowRange.StartIndex, rowRange.EndIndex, rowRange.Stride,
                columnRange.StartIndex, columnRange.EndIndex, columnRange.Stride, transposeOperation);
        }

        /// <summary>
        /// Returns a submatrix over the given range of rows and columns of this instance.
        /// </summary>
        /// <param name="rowRange">The row range of the submatrix to access.</param>
        /// <param name="columnRange">The column range of the submatrix to access.</param>
        public ComplexMatrix GetSubmatrix(Range rowRange, Range columnRange)
        {
            return GetSubmatrix(rowRange, columnRange, TransposeOperation.None);
        }

        /// <summary>
        /// Gets a unit-stride submatrix of this instance with defined start row index, end row index, start column index, and end column index.
        /// </summary>
        /// <param name="startRow">The starting row index of the submatrix to access.</param>
        /// <param name="endRow">The ending row index of the submatrix to access.</param>
        /// <param name="startColumn">The starting column index of the submatrix to access.</param>
        /// <param name="endColumn">The ending column index of the submatrix to access.</param>
        public ComplexMatrix GetSubmatrix(int startRow, int endRow, int startColumn, int endColumn)
        {
            return GetSubmatrix(startRow, endRow, 1, startColumn, endColumn, 1, TransposeOperation.None);
        }

        /// <summary>
        /// Gets a submatrix of this instance with defined start row index, end row index, start column index, end column index,
        /// row stride, and column stride.
        /// </summary>
        /// <param name="startRow">The starting row index of the submatrix to access.</param>
        /// <param name="endRow">The ending row index of the submatrix to access.</param>
        /// <param name="rowStride">The row stride of the submatrix to access.</param>
        /// <param name="startColumn">The starting column index of the submatrix to access.</param>
        /// <param name="endColumn">The ending column index of the submatrix to access.</param>
        /// <param name="columnStride">The column stride of the submatrix to access.</param>
        /// <param name="transposeOperation">A <see cref="TransposeOperation"/> specifying the transposition state of the submatrix to access.</param>

        public virtual ComplexMatrix GetSubmatrix(int startRow, int endRow, int rowStride,
            int startColumn, int endColumn, int columnStride, TransposeOperation transposeOperation)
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
            // The submatrix is a view. It shares storage with this matrix, so writes go through to
            // it.
            return new ComplexMatrixView(this, startRow, endRow, rowStride, startColumn, endColumn, columnStride, transposeOperation);
        }
#endregion

        /// <summary>
        /// Assigns the specified value to all components.
        /// </summary>
        public void SetValue(DoubleComplex value)
        {
            // Values are assigned column by column through views, so every stored component
            // receives the value.
            foreach (ComplexVector column in Columns)
            {
                column.SetValue(value);
            }
        }

        /// <summary>
        /// Sets all matrix components to zero.
        /// </summary>
        public void SetToZero()
        {
            foreach (ComplexVector column in Columns)
            {
                column.SetValue(DoubleComplex.Zero);
            }
        }


#endregion

#region Operation methods with matrices

        /// <summary>
        /// Returns the transpose of the matrix.
        /// </summary>
        /// <remarks>
        /// This method will not transpose the matrix in place; instead,
        /// a matrix view is returned.
        /// </remarks>
        /// <see cref="ComplexMatrixView"/>
        public virtual ComplexMatrix Transpose()
        {
            // Transpose, Conjugate and ConjugateTranspose all return views over this matrix. Later
            // changes to this matrix show through them, and no data is copied.
            return new ComplexMatrixView(this, TransposeOperation.Transpose);
        }

        /// <summary>
        /// Returns the conjugate of this matrix without modifying the matrix components.
        /// </summary>
        public virtual ComplexMatrix Conjugate()
        {
            return new ComplexMatrixView(this, TransposeOperation.Conjugate);
        }

        /// <summary>
        /// Returns the transposed and conjugated view of this matrix without modifying the matrix components.
        /// </summary>
        public virtual ComplexMatrix ConjugateTranspose()
        {
            return new ComplexMatrixView(this, TransposeOperation.ConjugateTranspose);
        }

        /// <summary>
        /// Calculates the Frobenius norm of the matrix.
        /// </summary>
        public double FrobeniusNorm()
        {
            double result = 0;
            foreach (ComplexVector column in Columns)
            {
                // The squared norms of the columns are summed before one square root. For entries
                // 1, i, 0 and 1+i, that is 1 + 1 + 0 + 2 = 4, giving 2.
                result += column.NormSquared();
            }
            return Math.Sqrt(result);

        }

        /// <summary>
        /// Calculates the 1-norm of the matrix.
        /// </summary>
        /// <returns>
        /// The 1-norm or "maximum column sum norm" of the matrix.
        /// </returns>
        public double OneNorm()
        {
            double result = 0;
            double norm;
            foreach (ComplexVector column in Columns)
            {
                // The 1-norm of a column is the sum of the magnitudes of its entries; the largest
                // column sum is kept. With no columns, the result stays 0.
                norm = column.Norm(1);
                if (norm > result)
                {
                    result = norm;
                }
            }
            return result;
        }

        /// <summary>
        /// Calculates the infinity norm of the matrix.
        /// </summary>
        /// <returns>
        /// The infinity norm or 'maximum row sum norm' of the matrix.
        /// </returns>
        public double InfinityNorm()
        {
            double result = 0;
            double norm;
            foreach (ComplexVector row in Rows)
            {
                // This takes the same maximum over rows instead of columns, which gives the
                // infinity norm.
                norm = row.Norm(1);
                if (norm > result)
                {
                    result = norm;
                }
            }
            return result;
        }

        /// <summary>
        /// Adds one matrix to another (ComplexMatrix + ComplexMatrix).
        /// </summary>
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
            return matrix1.Add(TransposeOperation.None, TransposeOperation.None, DoubleComplex.One, matrix2);
        }

        /// <summary>
        /// Subtracts one matrix from another (ComplexMatrix - ComplexMatrix).
        /// </summary>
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
            // Subtraction reuses Add with a factor of minus one. Both operands are left unchanged,
            // and a new general matrix is returned.
            return matrix1.Add(TransposeOperation.None, TransposeOperation.None, -DoubleComplex.One, matrix2);
        }

        /// <summary>
        /// Adds one matrix to another (ComplexMatrix + ComplexMatrix).
        /// </summary>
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
            return matrix1.Add(TransposeOperation.None, TransposeOperation.None, DoubleComplex.One, matrix2);
        }

        /// <summary>
        /// Subtracts one matrix from another (ComplexMatrix - ComplexMatrix).
        /// </summary>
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
            return matrix1.Add(TransposeOperation.None, TransposeOperation.None, -DoubleComplex.One, matrix2);
        }

        /// <summary>
        /// Adds the transpose or hermitian transposed or the specified matrix, multiplied by a factor, to the this one,
        /// storing the result in the provided matrix.
        /// </summary>
        /// <param name="matrix">The matrix to add to this one. The number of columns and the number of rows of this matrix must match the specified matrix.</param>
        /// <param name="factor">The factor by which to multiply the specified matrix.</param>
        public virtual ComplexMatrix Add(TransposeOperation transposeA, TransposeOperation transposeB, DoubleComplex factor, ComplexMatrix matrix)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }

            // A conjugated operand is read through its conjugate view, so the cases below are
            // left with plain and transposed operands only.
            if (transposeB == TransposeOperation.Conjugate || transposeB == TransposeOperation.ConjugateTranspose)
            {
                matrix = matrix.Conjugate();
                transposeB = (transposeB == TransposeOperation.Conjugate) ? TransposeOperation.None : TransposeOperation.Transpose;
            }
            if (transposeA == TransposeOperation.Conjugate || transposeA == TransposeOperation.ConjugateTranspose)
            {
                return Conjugate().Add((transposeA == TransposeOperation.Conjugate) ? TransposeOperation.None : TransposeOperation.Transpose, transposeB, factor, matrix);
            }

            ComplexGeneralMatrix sum;
            if (transposeA == TransposeOperation.None)
            {
                if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                {
                    // Check dimension compatibility
                    if (this.columnCount != matrix.columnCount)
                    {
                        throw Matrix.ColumnMismatchException("matrix");
                    }
                    if (this.rowCount != matrix.rowCount)
                    {
                        throw Matrix.RowMismatchException("matrix");
                    }
                    sum = new ComplexGeneralMatrix(rowCount, columnCount);
                    for (int j = 0; j < this.columnCount; j++)
                    {
                        ComplexVector sumColumn = sum.GetColumn(j);
                        this.GetColumn(j).CopyTo(sumColumn);
                        sumColumn.Add(factor, matrix.GetColumn(j));
                    }
                }
                else
                {
                    // Check dimension compatibility
                    if (this.columnCount != matrix.rowCount)
                    {
                        throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
                    }
                    if (this.rowCount != matrix.columnCount)
                    {
                        throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
                    }
                    sum = new ComplexGeneralMatrix(rowCount, columnCount);
                    for (int j = 0; j < this.columnCount; j++)
                    {
                        ComplexVector sumColumn = sum.GetColumn(j);
                        this.GetColumn(j).CopyTo(sumColumn);
                        // Row j of B serves as column j of B's transpose, which is why B's row
                        // count must equal this matrix's column count.
                        sumColumn.Add(factor, matrix.GetRow(j));
                    }
                }
            }
            else
            {
                if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                {
                    // Check dimension compatibility
                    if (this.columnCount != matrix.rowCount)
                    {
                        throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
                    }
                    if (this.rowCount != matrix.columnCount)
                    {
                        throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
                    }
                    // With A transposed, the sum has the transposed shape, columnCount by
                    // rowCount. Row j of this matrix becomes column j of the result.
                    sum = new ComplexGeneralMatrix(columnCount, rowCount);
                    for (int j = 0; j < this.rowCount; j++)
                    {
                        ComplexVector sumColumn = sum.GetColumn(j);
                        this.GetRow(j).CopyTo(sumColumn);
                        sumColumn.Add(factor, matrix.GetColumn(j));
                    }
                }
                else
                {
                    // Check dimension compatibility
                    if (this.columnCount != matrix.columnCount)
                    {
                        throw Matrix.ColumnMismatchException("matrix");
                    }
                    if (this.rowCount != matrix.rowCount)
                    {
                        throw Matrix.RowMismatchException("matrix");
                    }
                    sum = new ComplexGeneralMatrix(columnCount, rowCount);
                    for (int j = 0; j < this.columnCount; j++)
                    {
                        ComplexVector sumRow = sum.GetRow(j);
                        // Both operands are transposed here. Column j of each is added into row j
                        // of the result, so the result is (A + factor·B) transposed.
                        this.GetColumn(j).CopyTo(sumRow);
                        sumRow.Add(factor, matrix.GetColumn(j));
                    }
                }
            }
            return sum;
        }

        /// <summary>
        /// Calculates the component-wise product of the two specified matrices.
        /// </summary>
        /// <param name="matrix1">The first matrix.</param>
        /// <param name="matrix2">The second matrix.</param>
        public static ComplexMatrix ComponentwiseMultiply(ComplexMatrix matrix1, ComplexMatrix matrix2)
        {
            // Check for null pointers
            if (matrix1 == null)
            {
                ThrowException.ArgumentNull("matrix1");
            }
            if (matrix2 == null)
            {
                ThrowException.ArgumentNull("matrix2");
            }

            // Check operational sizes
            if (matrix1.rowCount != matrix2.rowCount)
            {
                throw Matrix.RowMismatchException("matrix1", "matrix2");
            }
            if (matrix1.columnCount != matrix2.columnCount)
            {
                throw Matrix.ColumnMismatchException("matrix1", "matrix2");
            }

            // Clone op1
            ComplexMatrix matrixProduct = matrix1.Clone();
            return matrixProduct.ComponentwiseMultiply(matrix2);

        }

        /// <summary>
        /// Calculates the component-wise quotient of the two specified matrices.
        /// </summary>
        /// <param name="matrix1">The dividend matrix.</param>
        /// <param name="matrix2">The divisor matrix.</param>
        public static ComplexMatrix ComponentwiseDivide(ComplexMatrix matrix1, ComplexMatrix matrix2)
        {
            // Check for null pointers
            if (matrix1 == null)
            {
                ThrowException.ArgumentNull("matrix1");
            }
            if (matrix2 == null)
            {
                ThrowException.ArgumentNull("matrix2");
            }
            // Check operational sizes
            if (matrix1.rowCount != matrix2.rowCount)
            {
                throw Matrix.RowMismatchException("matrix1", "matrix2");
            }
            if (matrix1.columnCount != matrix2.columnCount)
            {
                throw Matrix.ColumnMismatchException("matrix1", "matrix2");
            }

            // Clone op1
            var quotient = matrix1.Clone();
            return quotient.ComponentwiseDivide(matrix2);
        }

        /// <summary>
        /// Calculates the component-wise product of this matrix and the specified matrix.
        /// </summary>
        public virtual ComplexMatrix ComponentwiseMultiply(ComplexMatrix matrix)
        {
            // Check for null pointers
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            // Check operational sizes
            if (this.rowCount != matrix.rowCount)
            {
                throw Matrix.RowMismatchException("matrix");
            }
            if (this.columnCount != matrix.columnCount)
            {
                throw Matrix.ColumnMismatchException("matrix");
            }
            for (int r = 0; r < this.rowCount; r++)
            {
                for (int c = 0; c < this.columnCount; c++)
                {
                    // This runs in place, one component at a time, and returns this same instance.
                    SetValue(GetValue(r, c) * matrix.GetValue(r, c), r, c);
                }
            }
            return this;
        }

        /// <summary>
        /// Calculates the component-wise quotient of this matrix and the specified matrix.
        /// </summary>
        public virtual ComplexMatrix ComponentwiseDivide(ComplexMatrix matrix)
        {
            // Check for null pointers
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            // Check operational sizes
            if (rowCount != matrix.rowCount)
            {
                throw Matrix.RowMismatchException("matrix");
            }
            if (this.columnCount != matrix.columnCount)
            {
                throw Matrix.ColumnMismatchException("matrix");
            }
            for (int r = 0; r < this.rowCount; r++)
            {
                for (int c = 0; c < this.columnCount; c++)
                {
                    SetValue(GetValue(r, c) / matrix.GetValue(r, c), r, c);
                }
            }
            return this;
        }

        /// <summary>
        /// Multiplies the matrix by the specified factor in place.
        /// </summary>
        public virtual ComplexMatrix Multiply(DoubleComplex factor)
        {
            foreach (ComplexVector column in Columns)
            {
                // Scaling is done in place through column views, and the same instance is returned
                // for chaining.
                column.Multiply(factor);
            }
            return this;
        }

        public virtual ComplexMatrix Multiply(MatrixOperationSide side, TransposeOperation transposeA, TransposeOperation transposeB, ComplexMatrix matrix)
        {
            // Check for null pointers
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }
            if (matrix is ComplexGeneralMatrix)
            {
                // When the other operand is a general matrix, the work is handed to that matrix.
                // The operation side is swapped and the two transpose flags trade places, so the
                // general type's own Multiply computes the product. The shape checks and loops
                // below run only when the other operand is not a ComplexGeneralMatrix.
                return matrix.Multiply(side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left, transposeB, transposeA, this);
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

            ComplexGeneralMatrix product;
            if (transposeA == TransposeOperation.None)
            {
                if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                {
                    // Check operational sizes
                    if (columnCount != matrix.rowCount)
                    {
                        throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
                    }

                    product = new ComplexGeneralMatrix(rowCount, matrix.columnCount);
                    int index = 0;
                    foreach (ComplexGeneralVector productVector in product.Columns)
                    {
                        var vector = matrix.GetColumn(index++);
                        // Each product column is A times the matching column of B. For A =
                        // [[1,2],[3,4]] and a B column of (1,0), the result is (1,3).
                        AddProductToVector(DoubleComplex.One, vector, TransposeOperation.None, DoubleComplex.Zero, productVector);
                    }
                }
                else // matrix B is transposed
                {
                    // Check operational sizes
                    if (this.columnCount != matrix.columnCount)
                    {
                        throw Matrix.ColumnMismatchException("matrix");
                    }

                    product = new ComplexGeneralMatrix(rowCount, matrix.rowCount);
                    // The rows of B are paired with the product's columns, so product column k = A
                    // · (row k of B).
                    var enumerators = new ComplexVectorCollectionPair(matrix.Rows, product.Columns);

                    foreach (ComplexVectorPair pair in enumerators)
                    {
                        AddProductToVector(DoubleComplex.One, pair.Vector1, TransposeOperation.None, DoubleComplex.Zero, (ComplexGeneralVector)pair.Vector2);
                    }
                }
            }
            else // matrix A is transposed
            {
                if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                {
                    // Check operational sizes
                    if (this.rowCount != matrix.rowCount)
                    {
                        throw Matrix.RowMismatchException("matrix");
                    }
                    product = new ComplexGeneralMatrix(columnCount, matrix.columnCount);
                    var enumerators = new ComplexVectorCollectionPair(matrix.Columns, product.Columns);
                    foreach (ComplexVectorPair pair in enumerators)
                    {
                        // Using the transposed product, each product column is Aᵀ times a column
                        // of B. The product therefore has columnCount rows.
                        AddProductToVector(DoubleComplex.One, pair.Vector1, TransposeOperation.Transpose, DoubleComplex.Zero, (ComplexGeneralVector)pair.Vector2);
                    }
                }
                else
                {
                    // Check operational sizes
                    if (this.rowCount != matrix.columnCount)
                    {
                        throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
                    }

                    product = new ComplexGeneralMatrix(columnCount, matrix.rowCount);
                    var enumerators = new ComplexVectorCollectionPair(matrix.Rows, product.Columns);
                    foreach (ComplexVectorPair pair in enumerators)
                    {
                        AddProductToVector(DoubleComplex.One, pair.Vector1, TransposeOperation.Transpose, DoubleComplex.Zero, (ComplexGeneralVector)pair.Vector2);
                    }
                }
            }
            return product;
        }

        /// <summary>
        /// Multiplies two matrices (ComplexMatrix * ComplexMatrix).
        /// </summary>
        /// <param name="matrix1">The first matrix (left operand).</param>
        /// <param name="matrix2">The second matrix (right operand).</param>
        public static ComplexMatrix Multiply(ComplexMatrix matrix1, ComplexMatrix matrix2)
        {
            // Check for null pointers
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
        /// Multiplies a matrix with a vector (ComplexMatrix * ComplexVector).
        /// </summary>

        public static ComplexGeneralVector Multiply(ComplexMatrix matrix, ComplexVector vector)
        {
            // Check for null pointers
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
                throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Length, "vector");
            }

            ComplexGeneralVector product = new ComplexGeneralVector(matrix.rowCount);
            matrix.AddProductToVector(DoubleComplex.One, vector, TransposeOperation.None, DoubleComplex.Zero, product);
            return product;
        }

        /// <summary>
        /// Multiplies a vector with a matrix (ComplexVector * ComplexMatrix).
        /// </summary>
        public static ComplexGeneralVector Multiply(ComplexVector vector, ComplexMatrix matrix)
        {
            // Check for null pointers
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
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Length, "vector");
            }

            ComplexGeneralVector product = new ComplexGeneralVector(matrix.columnCount);
            // The product vector · A is computed as Aᵀ · vector, which is why its length is
            // columnCount.
            matrix.AddProductToVector(DoubleComplex.One, vector, TransposeOperation.Transpose, DoubleComplex.Zero, product);
            return product;
        }

        /// <summary>
        /// Multiplies this matrix or its transpose with a vector, then adds the result to the result vector.
        /// </summary>
        /// <param name="alpha">The factor to multiply by.</param>
        /// <param name="vector">The vector to multiply by this matrix.</param>
        /// <param name="trans">A value indicating whether to transpose the matrix.</param>
        /// <param name="beta">The factor to multiply by the specified result vector.</param>
        /// <param name="resultVector">The result vector.</param>
        /// <returns>The result vector.</returns>
        public virtual ComplexGeneralVector AddProductToVector(DoubleComplex alpha, ComplexVector vector, TransposeOperation trans, DoubleComplex beta, ComplexGeneralVector resultVector)
        {
            if (resultVector == (ComplexVector)null)
            {
                ThrowException.ArgumentNull("resultVector");
            }
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }

            int columnIndex, rowIndex;
            if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
            {
                if (vector.length != this.columnCount)
                {
                    throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);
                }
                if (resultVector.length != this.rowCount)
                {
                    throw new DimensionMismatchException(DimensionType.Length, "resultVector", DimensionType.Row);
                }

                columnIndex = 0;
                // A zero beta clears the result instead of multiplying it by zero. Multiplying
                // would carry any NaN or infinity already in the result vector into the output,
                // since 0 * NaN is NaN.
                if (beta == 0)
                {
                    resultVector.Zero();

                }
                else if (beta != DoubleComplex.One)
                {
                    resultVector.Multiply(beta);
                }
                // The Conjugate mode conjugates the whole result at the end, so the beta-scaled
                // part is conjugated here first to come out unchanged.
                if (trans == TransposeOperation.Conjugate)
                {
                    resultVector.ToConjugate();
                }
                // The alpha == 1 branch only saves one complex multiplication per column. Both
                // branches must stay identical apart from that factor.
                if (alpha == DoubleComplex.One)
                {
                    // The untransposed product is built as a sum of columns: result += x[j] *
                    // column j. For A = [[1,2],[3,4]] and x = (1,1), that gives (1,3) + (2,4) =
                    // (3,7).
                    foreach (ComplexVector column in Columns)
                    {
                        if (trans == TransposeOperation.None)
                        {
                            resultVector.Add(vector.GetValue(columnIndex++), column);
                        }
                        else
                        {
                            resultVector.Add(vector.GetValue(columnIndex++).Conjugate(), column);
                        }
                    }
                }
                else
                {
                    foreach (ComplexVector column in Columns)
                    {
                        if (trans == TransposeOperation.None)
                        {
                            resultVector.Add(alpha * vector.GetValue(columnIndex++), column);
                        }
                        else
                        {
                            resultVector.Add((alpha * vector.GetValue(columnIndex++)).Conjugate(), column);
                        }
                    }
                }
                // In the Conjugate mode, the loop above adds the columns scaled by conjugated
                // entries (times conjugated alpha) to the conjugated result, so conjugating it here
                // gives alpha·conj(A)·x plus the beta-scaled result.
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
                if (resultVector.length != this.columnCount)
                {
                    throw new DimensionMismatchException(DimensionType.Length, "resultVector", DimensionType.Column);
                }

                rowIndex = 0;
                if (beta == 0)
                {
                    resultVector.Zero();
                }
                else if (beta != DoubleComplex.One)
                {
                    resultVector.Multiply(beta);
                }
                if (alpha == DoubleComplex.One)
                {
                    // In the transposed mode, entry k of the result is the dot product of column k
                    // with the vector. So rowIndex walks the result, one entry per column. The
                    // result length was checked against columnCount above.
                    foreach (ComplexVector column in Columns)
                    {
                        // The existing (beta-scaled) value is read back and added to, rather than
                        // overwritten. This keeps the "add to result" contract.
                        resultVector.SetValue(resultVector.GetValue(rowIndex) + (trans == TransposeOperation.Transpose ? column.Conjugate() : column).DotProduct(vector), rowIndex);
                        rowIndex++;
                    }
                }
                else
                {
                    foreach (ComplexVector column in Columns)
                    {
                        resultVector.SetValue(resultVector.GetValue(rowIndex) + alpha * (trans == TransposeOperation.Transpose ? column.Conjugate() : column).DotProduct(vector), rowIndex);
                        rowIndex++;
                    }
                }
            }
            return resultVector;
        }

#endregion

#region Solving and properties analysis methods

        /// <summary>
        /// Calculates the determinant of the matrix.
        /// </summary>
        public override DoubleComplex GetDeterminant()
        {
            // Check for square matrix
            if (this.rowCount != this.columnCount)
            {
                throw Matrix.NotSquareException();
            }
            // The determinant comes from an LU decomposition of this matrix. Non-square input is
            // rejected first.
            var lu = new ComplexLUDecomposition(this);
            return lu.GetDeterminant();
        }

        public override double EstimateConditionNumber()
        {
            var lu = new ComplexLUDecomposition(this);
            return lu.EstimateConditionNumber();
        }

        public override bool IsSingular()
        {
            var lu = new ComplexLUDecomposition(this);
            return lu.IsSingular();
        }

        /// <summary>
        /// Calculates the inverse of the matrix.
        /// </summary>
        public override ComplexMatrix GetInverse()
        {
            // Check for square matrix
            if (this.rowCount != this.columnCount)
            {
                throw Matrix.NotSquareException();
            }
            var lu = new ComplexLUDecomposition(this);
            // This also factors through LU. Non-square input is rejected before the decomposition
            // is built.
            return lu.GetInverse(true);
        }

        /// <summary>
        /// Solves the matrix equation <i>Ax</i> = <i>b</i>, where <i>A</i> is the matrix.
        /// </summary>
        /// <param name="rightHandSide">The vector <i>b</i>.</param>
        /// <param name="overwrite">A value indicating whether to overwrite the data in the right-hand side vector
        /// with the solution vector <i>x</i>.</param>
        /// <returns>
        /// The solution vector <i>x</i>.
        /// </returns>
        /// <exception cref="NotSquareException">The matrix is not square.</exception>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="rightHandSide"/> does not match the number of rows in the matrix.</exception>
        /// <exception cref="SingularMatrixException">The matrix is singular.</exception>
        public override ComplexGeneralVector Solve(ComplexGeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == (ComplexVector)null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }
            if (rowCount != columnCount)
            {
                throw Matrix.NotSquareException();
            }
            if (rowCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            }
            // The system is solved on a general copy, so this matrix is not modified. Only the
            // right-hand side may be overwritten.
            return ToGeneralMatrix().Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves the matrix equation <i>AX</i> = <i>B</i>, where <i>A</i> is the matrix.
        /// </summary>
        /// <param name="rightHandSide">The matrix <i>B</i>.</param>
        /// <param name="overwrite">A value indicating whether to overwrite the data in the right-hand side matrix
        /// with the solution matrix <i>X</i>.</param>
        /// <returns>
        /// The solution matrix <i>X</i>.
        /// </returns>
        /// <exception cref="NotSquareException">The matrix is not square.</exception>
        /// <exception cref="DimensionMismatchException">The number of rows in <paramref name="rightHandSide"/> does not match the number of rows in the matrix.</exception>
        /// <exception cref="SingularMatrixException">The matrix is singular.</exception>
        public override ComplexGeneralMatrix Solve(ComplexGeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == (ComplexMatrix)null)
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
            return ToGeneralMatrix().Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Estimates the rank of the matrix.
        /// </summary>
        public override int Rank(double tolerance)
        {
            // The rank comes from a QR decomposition. The tolerance decides which diagonal values
            // count as zero.
            return new ComplexQRDecomposition(this).Rank(tolerance);
        }

        public virtual Matrix GetRealPart()
        {
            var realMatrix = new GeneralMatrix(rowCount, columnCount);
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    // The real part is copied into a new real general matrix. Changes to it do not
                    // affect this matrix.
                    realMatrix.SetValue(GetValue(i, j).Re, i, j);
                }
            }
            return realMatrix;
        }

        public virtual Matrix GetImaginaryPart()
        {
            var imMatrix = new GeneralMatrix(rowCount, columnCount);
            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    imMatrix.SetValue(GetValue(i, j).Im, i, j);
                }
            }
            return imMatrix;
        }

#endregion

#region Comparison

        public override bool Equals(object obj)
        {
            // If null gets passed either way
            if (obj == null) return false;

            // If same reference
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            ComplexMatrix m = obj as ComplexMatrix;

            // If not the same type
            if (null == m) return false;

            // Check size compatibility
            if (rowCount != m.rowCount || columnCount != m.columnCount)
            {
                return false;
            }

            // Loop through the elements:
            var mColumnEnumerator = (ComplexMatrixColumnEnumerator)(object)m.Columns.GetEnumerator();
            // Columns are compared pairwise. The first differing column ends the comparison.
            foreach (ComplexVector column in Columns)
            {
                mColumnEnumerator.MoveNext();
                var mcolumn = mColumnEnumerator.Current;
                if (!column.Equals(mcolumn))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool operator ==(ComplexMatrix matrix1, ComplexMatrix matrix2)
        {
            // Casting to object avoids calling this operator again. Two nulls are equal, and null
            // never equals a matrix.
            if ((object)matrix1 == null)
            {
                return (null == (object)matrix2);
            }

            return matrix1.Equals(matrix2);
        }

        public static bool operator !=(ComplexMatrix matrix1, ComplexMatrix matrix2)
        {
            // This is defined through == so the two operators always agree.
            return !(matrix1 == matrix2);
        }
#endregion

        public override int GetHashCode()
        {
            // To calculate the hashcode, we combine the hash codes of all components:

            int result = 0;
            // Combining every component with XOR gives a result that does not depend on traversal
            // order. Note that a value occurring twice cancels itself, so for example all-equal
            // 2x2 matrices hash like zero.
            for (int j = 0; j < columnCount; j++)
            {
                for (int i = 0; i < rowCount; i++)
                {
                    DoubleComplex value = GetValue(i, j);
                    // Xor is used since it preserves randomness:
                    result ^= value.GetHashCode();
                }
            }
            return result;
        }

#region Operator methods

        /// <summary>
        /// Multiplies a vector with a matrix (ComplexVector * ComplexMatrix)
        /// </summary>
        public static ComplexVector operator *(ComplexVector vector, ComplexMatrix matrix)
        {
            return ComplexMatrix.Multiply(vector, matrix);
        }

        /// <summary>
        /// Multiplies two matrices (ComplexMatrix * ComplexMatrix).
        /// </summary>
        public static ComplexMatrix operator *(ComplexMatrix matrix1, ComplexMatrix matrix2)
        {
            return ComplexMatrix.Multiply(matrix1, matrix2);
        }

        /// <summary>
        /// Multiplies a matrix with a vector (ComplexMatrix * ComplexVector).
        /// </summary>
        public static ComplexVector operator *(ComplexMatrix matrix, ComplexVector vector)
        {
            return ComplexMatrix.Multiply(matrix, vector);
        }
#endregion

#region Output

        public override string ToString()
        {
            // A null format selects the default format in the three-argument overload, using the
            // current culture's number format.
            return this.ToString(null, System.Globalization.NumberFormatInfo.CurrentInfo);
        }

        public string ToString(string format)
        {
            return this.ToString(format, System.Globalization.NumberFormatInfo.CurrentInfo);
        }

        /// <summary>
        /// Returns the  string representation of the complex matrix
        /// for the specified format, using the specified format provider
        /// to implement forma-specific components values.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (format == null)
            {
                // Without a format, each component is written with "F14", fourteen fixed decimals.
                format = "F14";
            }
            if (formatProvider == null)
            {
                formatProvider = System.Globalization.NumberFormatInfo.CurrentInfo;
            }

            System.Text.StringBuilder builder =
                new System.Text.StringBuilder(rowCount * columnCount * 8);
            builder.Append('[');
            // The flag actually marks whether a row has been written. A line break and a one-space
            // indent are added before every row except the first, so rows line up under the
            // opening bracket.
            bool isFirstRow = false;
            foreach (ComplexVector row in Rows)
            {
                if (isFirstRow)
                {
                    builder.Append(Environment.NewLine);
                    builder.Append(' ');
                }
                else
                {
                    isFirstRow = true;
                }
                row.ToStringInternal(builder, format, formatProvider);
            }
            builder.Append(']');
            return builder.ToString();
        }
#endregion

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Check for null parameters
            if (info == null)
            {
                ThrowException.ArgumentNull("info");
            }

            // The base data is written first, then the dimensions. The names "rows" and "columns"
            // must stay equal to the keys read back in the serialization constructor.
            base.GetObjectData(info, context);
            info.AddValue("rows", rowCount);
            info.AddValue("columns", columnCount);
        }

        private class MatrixProxy
        {
            private ComplexMatrix matrix;

            public MatrixProxy(ComplexMatrix matrix)
            {
                this.matrix = matrix;
            }

            public ComplexRowCollection Rows
            {
                get { return matrix.Rows; }
            }

            public ComplexColumnCollection Columns
            {
                get { return matrix.Columns; }
            }
        }
    }
}
