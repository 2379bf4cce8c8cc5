/*
 * Wraps a rectangular array of doubles as a dense triangular matrix. The array is described by an
 * offset, a stride (leading dimension), an element order, a triangle mode and a diagonal mode.
 * GetValue and SetValue map (row, column) onto that array: entries in the opposite triangle read
 * as 0, and a unit diagonal reads as 1 without touching storage. The static Extract methods and
 * Transpose reuse an existing array without copying it, so writes through one object show up in
 * the other. Kernel routines are handed column-major arguments. Row-major storage is passed to
 * them by swapping upper and lower and toggling the transpose flag, or by first copying it into
 * column-major order with CloneData.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Extreme.Mathematics.LinearAlgebra.Storage;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents an immutable triangular matrix.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerTypeProxy(typeof(TriangularMatrixProxy))]
    public sealed class TriangularMatrix : Matrix, ISerializable, IDoubleStorage
    {
        /// <summary>
        /// Debugger display proxy for the matrix. It shows its rows, columns and triangle and
        /// diagonal flags in place of the raw storage fields.
        /// </summary>
        private class TriangularMatrixProxy
        {
            private TriangularMatrix matrix;

            public TriangularMatrixProxy(TriangularMatrix matrix)
            {
                this.matrix = matrix;
            }

            public RowCollection Rows
            {
                get { return matrix.Rows; }
            }

            public ColumnCollection Columns
            {
                get { return matrix.Columns; }
            }

            public bool IsUnitDiagonal
            {
                get { return matrix.IsUnitDiagonal; }
            }

            public bool IsUpperTriangular
            {
                get { return matrix.IsUpperTriangular; }
            }

            public bool IsLowerTriangular
            {
                get { return matrix.IsLowerTriangular; }
            }

            public MatrixTriangleMode TriangleMode
            {
                get { return matrix.TriangleMode; }
            }
        }

        #region Fields 

        /// <summary>
        /// Backing array, possibly shared with the matrix it was extracted from. Element (row,
        /// column) is at offset + row + column * stride when the order is column-major, and at
        /// offset + row * stride + column when it is row-major.
        /// </summary>
        internal double[] data;
        /// <summary>
        /// Chooses which of the two address formulas applies. It also decides whether kernel calls
        /// see the stored triangle directly or through a swapped triangle and a transpose.
        /// </summary>
        internal MatrixElementOrder elementOrder;
        /// <summary>
        /// offset is the index of element (0,0). stride is the distance between consecutive columns
        /// in column-major order, or between consecutive rows in row-major order. Example: a 3x4
        /// column-major matrix with offset 0 and stride 3 keeps (2,1) at 2 + 1*3 = 5.
        /// </summary>
        internal int stride, offset;

        /// <summary>
        /// Names the half that is stored. The other half reads as zero and rejects writes.
        /// </summary>
        internal MatrixTriangleMode triangleMode;
        /// <summary>
        /// When this is UnitDiagonal, diagonal entries read as 1 and are read-only. The array
        /// positions on the diagonal are then ignored by GetValue.
        /// </summary>
        internal MatrixDiagonalMode unitDiagonal;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b>.
        /// </summary>
        public static TriangularMatrix ExtractUpperTriangle(GeneralMatrix matrix)
        {
            // Delegates with a non-unit diagonal, so the stored diagonal values are used.
            return ExtractUpperTriangle(matrix, MatrixDiagonalMode.NonUnitDiagonal);
        }

        /// <summary>
        /// Reinterprets the general matrix's array, offset, stride and element order as an upper
        /// triangle of the same size. No copy is made, because reuseComponentArray is true.
        /// SetValue on the result therefore writes into the source matrix, and later changes to the
        /// source show up here.
        /// </summary>
        public static TriangularMatrix ExtractUpperTriangle(GeneralMatrix matrix, MatrixDiagonalMode unitDiagonal)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            TriangularMatrix result = new TriangularMatrix(
                MatrixTriangleMode.Upper, matrix.rowCount, matrix.columnCount,
                matrix.data, matrix.offset, matrix.stride, unitDiagonal,
                matrix.elementOrder, true);

            return result;
        }

        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b>.
        /// </summary>
        public static TriangularMatrix ExtractUpperTriangle(GeneralMatrix matrix, int rowCount, int columnCount,
            MatrixDiagonalMode unitDiagonal)
        {
            // Views only the leading rowCount by columnCount block of the source. Keeping the
            // source's offset and stride means the first rows and columns of the source are
            // addressed. Zero and the full size both pass the range checks below.
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            // Sizes larger than the source would address elements past its last row or column, so
            // they are rejected.
            if (rowCount < 0 || rowCount > matrix.rowCount)
                ThrowException.ArgumentOutOfRange("rowCount");

            if (columnCount < 0 || columnCount > matrix.columnCount)
                ThrowException.ArgumentOutOfRange("columnCount");

            // Shares the source array, as the full-size overload does.
            TriangularMatrix result = new TriangularMatrix(
                MatrixTriangleMode.Upper, rowCount, columnCount,
                 matrix.data, matrix.offset, matrix.stride, unitDiagonal,
                matrix.elementOrder, true);

            return result;
        }

        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b>.
        /// </summary>
        public static TriangularMatrix ExtractUpperTriangle(SymmetricMatrix matrix)
        {
            // Delegates with a non-unit diagonal.
            return ExtractUpperTriangle(matrix, MatrixDiagonalMode.NonUnitDiagonal);
        }

        /// <summary>
        /// Reads the symmetric matrix's array as column-major when its stored half is upper, and as
        /// row-major otherwise. Reading an array in the other order swaps rows and columns. For a
        /// symmetric matrix this gives the same values in the opposite half, so the upper triangle
        /// can come from either stored half.
        /// </summary>
        public static TriangularMatrix ExtractUpperTriangle(SymmetricMatrix matrix, MatrixDiagonalMode unitDiagonal)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            // The source array is reused, not copied.
            TriangularMatrix result = new TriangularMatrix(
                MatrixTriangleMode.Upper, matrix.rowCount, matrix.columnCount,
                matrix.data, matrix.offset, matrix.stride, unitDiagonal,
                matrix.triangleMode == MatrixTriangleMode.Upper ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor, true);

            return result;
        }
        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b>.
        /// </summary>
        public static TriangularMatrix ExtractLowerTriangle(GeneralMatrix matrix, int rowCount, int columnCount,
            MatrixDiagonalMode unitDiagonal)
        {
            // Lower-triangle counterpart of the sized upper extraction. It applies the same bounds
            // and shares the source's array, offset and stride.
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            // rowCount may range from 0 to the source's row count, inclusive.
            if (rowCount < 0 || rowCount > matrix.rowCount)
                ThrowException.ArgumentOutOfRange("rowCount");

            if (columnCount < 0 || columnCount > matrix.columnCount)
                ThrowException.ArgumentOutOfRange("columnCount");

            TriangularMatrix result = new TriangularMatrix(
                MatrixTriangleMode.Lower, rowCount, columnCount,
                matrix.data, matrix.offset, matrix.stride, unitDiagonal,
                matrix.elementOrder, true);

            return result;
        }

        /// <summary>
        /// The null check comes first because the sized overload is called with the source's own
        /// counts.
        /// </summary>
        public static TriangularMatrix ExtractLowerTriangle(GeneralMatrix matrix, MatrixDiagonalMode unitDiagonal)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            return ExtractLowerTriangle(matrix, matrix.rowCount, matrix.columnCount, unitDiagonal);
        }

        /// <summary>
        /// Full-size lower extraction with a non-unit diagonal.
        /// </summary>
        public static TriangularMatrix ExtractLowerTriangle(GeneralMatrix matrix)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            return ExtractLowerTriangle(matrix, matrix.rowCount, matrix.columnCount, MatrixDiagonalMode.NonUnitDiagonal);
        }

        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b>.
        /// </summary>
        public static TriangularMatrix ExtractLowerTriangle(SymmetricMatrix matrix)
        {
            // Delegates with a non-unit diagonal.
            return ExtractLowerTriangle(matrix, MatrixDiagonalMode.NonUnitDiagonal);
        }

        /// <summary>
        /// Mirror of the upper case. A symmetric matrix that stores its lower half is read
        /// column-major, and one that stores its upper half is read row-major.
        /// </summary>
        public static TriangularMatrix ExtractLowerTriangle(SymmetricMatrix matrix, MatrixDiagonalMode unitDiagonal)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            TriangularMatrix result = new TriangularMatrix(
                MatrixTriangleMode.Lower, matrix.rowCount, matrix.columnCount,
                matrix.data, matrix.offset, matrix.stride, unitDiagonal,
                matrix.triangleMode == MatrixTriangleMode.Lower ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor, true);

            return result;
        }

        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b> of the specified size.
        /// </summary>
        public TriangularMatrix(MatrixTriangleMode triangleMode, int rowCount)
            : this(triangleMode, rowCount, rowCount, MatrixDiagonalMode.NonUnitDiagonal)
        {
        }

        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b> of the specified size.
        /// </summary>
        public TriangularMatrix(MatrixTriangleMode triangleMode, int rowCount, int columnCount)
            : this(triangleMode, rowCount, columnCount, MatrixDiagonalMode.NonUnitDiagonal)
        {
        }

        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b> of the specified size.
        /// </summary>
        public TriangularMatrix(MatrixTriangleMode triangleMode, int rowCount, int columnCount,
            MatrixDiagonalMode diagonal)
            : base(rowCount, columnCount)
        {
            // Allocates a fresh array for the whole rectangle, laid out column-major with stride
            // rowCount and offset left at 0. Only the chosen triangle is ever written through
            // SetValue.
            this.data = new double[rowCount * columnCount];
            this.elementOrder = MatrixElementOrder.ColumnMajor;
            this.stride = rowCount;
            this.triangleMode = triangleMode;
            this.unitDiagonal = diagonal;
        }

        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b> from an array.
        /// </summary>
        public TriangularMatrix(MatrixTriangleMode triangleMode, int rowCount, int columnCount,
            double[] data, MatrixElementOrder order)
            : this(triangleMode, rowCount, columnCount, data,
            MatrixDiagonalMode.NonUnitDiagonal, order, false)
        {
        }

        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b> from an array.
        /// </summary>
        public TriangularMatrix(MatrixTriangleMode triangleMode, int rowCount, double[] data)
            : this(triangleMode, rowCount, rowCount, data, MatrixDiagonalMode.NonUnitDiagonal,
            MatrixElementOrder.ColumnMajor, false)
        {
        }

        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b> from an array.
        /// </summary>
        public TriangularMatrix(MatrixTriangleMode triangleMode, int rowCount, int columnCount,
            double[] data, MatrixDiagonalMode diagonal, MatrixElementOrder order, bool reuseComponentArray)
            : this(triangleMode, rowCount, columnCount, data, 0,
            order == MatrixElementOrder.ColumnMajor ? rowCount : columnCount,
            diagonal, order, reuseComponentArray)
        {
        }

        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b> from an array.
        /// </summary>
        internal TriangularMatrix(MatrixTriangleMode triangleMode, int rowCount, int columnCount,
            double[] data, int offset, int stride, MatrixDiagonalMode diagonal, MatrixElementOrder order, bool reuseComponentArray)
            : base(rowCount, columnCount)
        {
            // Every array-based constructor ends here. The public overload passes offset 0, and a
            // stride of rowCount for column-major or columnCount for row-major.
            if (data == null)
                ThrowException.ArgumentNull("data");

            // The caller's layout is stored as given first, because CloneData below reads offset,
            // stride and order to locate the triangle it copies.
            this.data = data;
            this.offset = offset;
            this.stride = stride;
            this.elementOrder = order;
            this.triangleMode = triangleMode;
            this.unitDiagonal = diagonal;

            // Without reuse, CloneData copies the stored triangle into a new column-major array
            // with offset 0. Later changes to the caller's array are then not seen here, whatever
            // order the caller passed.
            if (!reuseComponentArray)
                CloneData();
        }

        /// <summary>
        /// Constructs a new instance of <b>TriangularMatrix</b> from serialized data.
        /// </summary>
        private TriangularMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Restores the values written by GetObjectData under "uplo" and "diag". The
            // enumerations are stored as their integer values.
            this.triangleMode = (MatrixTriangleMode)info.GetInt32("uplo");
            this.unitDiagonal = (MatrixDiagonalMode)info.GetInt32("diag");

            // The saved component array is taken as column-major with stride rowCount. Offset
            // keeps its default of 0.
            this.data = (double[])info.GetValue("data", typeof(double[]));
            this.elementOrder = MatrixElementOrder.ColumnMajor;
            this.stride = this.rowCount;
        }

        #endregion Constructors

        #region Properties

        public override MatrixElementOrder ElementOrder
        {
            get { return elementOrder; }
        }

        /// <summary>
        /// Validates both indices first. It then reports false for the zero triangle and, on a unit
        /// diagonal, for the diagonal itself. Example: for a 3x3 upper matrix, (2,1) gives false
        /// because row &gt; column, while (1,2) gives true.
        /// </summary>
        public override bool IsComponentWritable(int row, int column)
        {
            if (row < 0 || row >= rowCount)
                ThrowException.ArgumentOutOfRange("row");

            if (column < 0 || column >= columnCount)
                ThrowException.ArgumentOutOfRange("column");

            if (this.triangleMode == MatrixTriangleMode.Upper)
            {
                if (row > column)
                    return false;
            }
            else
            {
                if (column > row)
                    return false;
            }
            if (row == column && this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                return false;

            return true;
        }

        /// <summary>
        /// Entries outside the stored triangle return 0. Unit diagonal entries return 1 without
        /// reading the array. Example: for column-major storage with offset 0 and stride 3, (1,2)
        /// reads data[1 + 2*3] = data[7].
        /// </summary>
        public override double GetValue(int row, int column)
        {
            if (this.triangleMode == MatrixTriangleMode.Upper)
            {
                if (row > column)
                    return 0d;
            }
            else
            {
                if (column > row)
                    return 0d;
            }

            if (row == column && this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                return 1d;

            // Only stored entries reach the array lookup, which uses the formula matching
            // elementOrder.
            if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                return data[offset + row + column * stride];
            else
                return data[offset + row * stride + column];
        }

        /// <summary>
        /// Uses the same triangle and diagonal tests as GetValue, throwing
        /// ComponentReadOnlyException instead of returning a constant. A successful write goes into
        /// data, which may belong to the matrix this one was extracted from.
        /// </summary>
        public override void SetValue(double value, int row, int column)
        {
            if (this.triangleMode == MatrixTriangleMode.Upper)
            {
                if (row > column)
                    throw new ComponentReadOnlyException();
            }
            else
            {
                if (column > row)
                    throw new ComponentReadOnlyException();
            }

            if (row == column && this.unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                throw new ComponentReadOnlyException();

            if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                data[offset + row + column * stride] = value;
            else
                data[offset + row * stride + column] = value;
        }

        public MatrixTriangleMode TriangleMode
        {
            get { return triangleMode; }
        }

        public MatrixDiagonalMode DiagonalMode
        {
            get { return unitDiagonal; }
        }

        public override bool IsUnitDiagonal
        {
            get { return unitDiagonal == MatrixDiagonalMode.UnitDiagonal; }
        }

        public override bool IsUpperTriangular
        {
            get { return triangleMode == MatrixTriangleMode.Upper; }
        }

        public override bool IsLowerTriangular
        {
            get { return triangleMode == MatrixTriangleMode.Lower; }
        }

        /// <summary>
        /// Storage is a dense array holding the full rectangle, so the matrix is not reported as
        /// sparse.
        /// </summary>
        public override bool IsSparse
        {
            get { return false; }
        }

        /// <summary>
        /// index 0 is the main diagonal, a positive index is a superdiagonal and a negative index
        /// is a subdiagonal. Valid values satisfy -rowCount &lt; index &lt; columnCount. Diagonals
        /// in the zero triangle come back as constant vectors. Stored diagonals come back as
        /// GeneralVector views over data with increment 1 + stride, so writes through them reach
        /// the matrix.
        /// </summary>
        public override Vector GetDiagonal(int index)
        {
            if (index <= -rowCount)
                ThrowException.ArgumentOutOfRange("index");
            if (index >= columnCount)
                ThrowException.ArgumentOutOfRange("index");

            // A unit diagonal has all its elements equal to one.
            if (index == 0 && unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                return new ConstantVector(Math.Min(rowCount, columnCount), 1d);

            // An upper matrix has only zeros below the diagonal. Example: with 4 rows, 3 columns
            // and index -1, the constant vector has length min(3, 3) = 3.
            if (this.triangleMode == MatrixTriangleMode.Upper && index < 0)
                return new ConstantVector(Math.Min(rowCount + index, columnCount), 0d);

            // A lower matrix has only zeros above the diagonal. Its length is min(columnCount -
            // index, rowCount).
            if (this.triangleMode == MatrixTriangleMode.Lower && index > 0)
                return new ConstantVector(Math.Min(columnCount - index, rowCount), 0d);

            // In row-major storage, element (i, i + k) lies at offset + k + i * (1 + stride). That
            // is the address shape of a column-major subdiagonal, so negating index lets the
            // branches below serve both orders.
            if (this.elementOrder == MatrixElementOrder.RowMajor)
                index = -index;

            // In column-major order, superdiagonal k starts at (0, k), which is offset + k *
            // stride. Subdiagonal k starts at (k, 0), which is offset + k. Both step 1 + stride to
            // the next diagonal element.
            if (index > 0)
                return new GeneralVector(Math.Min(rowCount, columnCount - index), data,
                    offset + index * stride, 1 + stride);
            else
                return new GeneralVector(Math.Min(rowCount + index, columnCount), data,
                    offset - index, 1 + stride);
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Computes resultVector = beta * resultVector + alpha * op(this) * vector and returns
        /// resultVector. A GeneralVector operand goes through Dtrmv and Dgemv kernels on a scratch
        /// copy. Any other vector type is handed to the base implementation.
        /// </summary>
        public override GeneralVector AddProductToVector(double alpha, Vector vector, TransposeOperation trans,
            double beta, GeneralVector resultVector)
        {
            // Runs the base checks on the operands before any kernel code indexes their arrays.
            ValidateAddProductToVector(vector, trans, resultVector);

            // DTRMV & DGEMV can't handle hetergeneous storage, so make sure
            // the operand is a general vector
            GeneralVector v = vector as GeneralVector;
            // The fast path needs the operand's raw array, offset and stride, which only a
            // GeneralVector exposes here.
            if (null != v)
            {
                // Check for dimension matching
                if (this.columnCount != vector.Length)
                    throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);

                // Scale result vector with beta
                if (beta == 0d)
                    resultVector.SetToZero();
                else
                    resultVector.Multiply(beta);

                // Perform multiplication only if alpha is not zero
                if (alpha != 0d)
                {
                    // Find the number of rows and columns of the matrix operand
                    int rows, columns;
                    // rows and columns are the dimensions of op(this). Conjugate is treated as no
                    // transpose because the data is real.
                    if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
                    {
                        rows = this.rowCount;
                        columns = this.columnCount;
                    }
                    else
                    {
                        rows = this.columnCount;
                        columns = this.rowCount;
                    }

                    // If matrix is stored by rows, use transpose to get column-major version
                    MatrixTriangleMode triangleMode = this.triangleMode;
                    // Column-major kernels reading a row-major array see the transpose. Swapping
                    // upper and lower and flipping the transpose flag restores the intended
                    // product. Both None and Conjugate become Transpose.
                    if (this.elementOrder == MatrixElementOrder.RowMajor)
                    {
                        triangleMode = (this.triangleMode == MatrixTriangleMode.Lower) ? MatrixTriangleMode.Upper : MatrixTriangleMode.Lower;
                        switch (trans)
                        {
                            case TransposeOperation.None: trans = TransposeOperation.Transpose; break;
                            case TransposeOperation.Conjugate: trans = TransposeOperation.Transpose; break;
                            default: trans = TransposeOperation.None; break;
                        }
                    }

                    // n is the side of the square triangular block handled by Dtrmv.
                    int n = Math.Min(rows, columns);


                    // Create temporary copy of the vector in this
                    GeneralVector x = new GeneralVector(rows);
                    // Dtrmv works in place, so the first n operand entries are copied into a
                    // scratch vector of length rows. Entries from n upward are set below by the
                    // rectangular part or by zeroing.
                    vector.GetSubvector(0, n - 1).CopyTo(x);

                    // If the matrix is lower triangular and has more rows than columns, then
                    // handle the rectangular part first using a matrix-vector multiply.
                    if (this.triangleMode == MatrixTriangleMode.Lower && rows > columns)
                    {
                        // This block must run before Dtrmv, because it reads x[0..columns-1]
                        // before Dtrmv overwrites them. The block starts at row `columns`, which
                        // is `columns` elements past offset in column-major order and `columns *
                        // stride` in row-major. Example: a 5x3 column-major lower matrix with
                        // offset 0 starts at data[3] = (3,0), covering a 2x3 block.
                        int startIndex = this.offset;
                        if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                            startIndex += columns;
                        else
                            startIndex += columns * this.stride;

                        // Dgemv is given the block's dimensions in stored form, so they are passed
                        // in swapped order when a transpose is requested. A beta of 0 overwrites
                        // x[columns..] rather than adding to it.
                        if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
                            Kernel.Level2.Dgemv(trans, rows - columns, columns, 1d,
                                data, startIndex, stride, x.data, x.offset, x.stride, 0d,
                                x.data, x.offset + columns, x.stride);
                        else
                            Kernel.Level2.Dgemv(trans, columns, rows - columns, 1d,
                                data, startIndex, stride, x.data, x.offset, x.stride, 0d,
                                x.data, x.offset + columns, x.stride);
                    }

                    // Calculate on-square x' = T * x
                    Kernel.Level2.Dtrmv(triangleMode, trans, this.unitDiagonal,
                        n, data, offset, stride, x.data, x.offset, x.stride);

                    // If the matrix is upper triangular and has more columns than rows, then
                    // handle the rectangular part last using a matrix-vector multiply.
                    if (this.triangleMode == MatrixTriangleMode.Upper)
                    {
                        // The columns past the square block multiply the tail of the original
                        // operand v, not x. Beta 1 adds that product to the Dtrmv result already
                        // in x.
                        if (columns > rows)
                        {
                            // x'[i] = x'[i] + A[i,j] * x[j]
                            int startIndex = this.offset;
                            // The extra block begins at column `rows`: `rows * stride` past offset
                            // in column-major order, or `rows` past it in row-major.
                            if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                                startIndex += rows * this.stride;
                            else
                                startIndex += rows;

                            // As with the lower case, the dimensions are swapped for a transposed
                            // call.
                            if (trans == TransposeOperation.None || trans == TransposeOperation.Conjugate)
                                Kernel.Level2.Dgemv(trans, rows, columns - rows, 1d,
                                    data, startIndex, stride, v.data, v.offset + rows * v.stride, v.stride, 1d,
                                    x.data, x.offset, x.stride);
                            else
                                Kernel.Level2.Dgemv(trans, columns - rows, rows, 1d,
                                    data, startIndex, stride, v.data, v.offset + rows * v.stride, v.stride, 1d,
                                    x.data, x.offset, x.stride);
                        }
                        else if (columns < rows)
                        {
                            // A is rectangular with more rows than columns, so we just need to zero our
                            // the tail of the temp vector, as the vector addition in matrix-vector
                            // multiplication will fail otherwise
                            x.GetSubvector(columns, rows - 1).SetValue(0d);
                        }
                    }

                    // Add to result vector
                    resultVector.Add(alpha, x);
                }

                // The same resultVector instance is returned after being updated in place.
                return resultVector;
            }

            // It's a non-general vector, so have base class handle it
            return base.AddProductToVector(alpha, vector, trans, beta, resultVector);
        }

        /// <summary>
        /// Returns a view over the same array, so writes to either matrix are seen by the other.
        /// Reading column-major storage as row-major with an unchanged offset and stride swaps rows
        /// and columns. Example: (r, c) at offset + r + c * stride is (c, r) of the transpose in
        /// row-major form. The triangle mode flips, and the diagonal mode carries over.
        /// </summary>
        public override Matrix Transpose()
        {
            MatrixTriangleMode transposedMode;
            if (triangleMode == MatrixTriangleMode.Upper)
                transposedMode = MatrixTriangleMode.Lower;
            else
                transposedMode = MatrixTriangleMode.Upper;

            return new TriangularMatrix(transposedMode,
                                        columnCount, rowCount, data, offset, stride,
                                        unitDiagonal,
                                        elementOrder == MatrixElementOrder.ColumnMajor ? MatrixElementOrder.RowMajor : MatrixElementOrder.ColumnMajor,
                                        true);
        }

        /// <summary>
        /// Dlantr receives the triangle, diagonal mode, dimensions and column-major storage, and
        /// returns the requested norm.
        /// </summary>
        protected override double NormInternal(MatrixNorm norm)
        {
            // The kernel reads column-major storage, so a row-major matrix is first copied into
            // column-major order.
            if (elementOrder == MatrixElementOrder.RowMajor)
            {
                // The shallow copy shares the array until CloneData gives it its own column-major
                // array. This matrix is left untouched, and the recursive call takes the
                // column-major branch.
                TriangularMatrix copy = (TriangularMatrix)this.ShallowCopy();
                copy.CloneData();
                return copy.NormInternal(norm);
            }
            return Kernel.Lapack.Dlantr(norm, triangleMode, unitDiagonal, rowCount, columnCount, data, offset, stride);
        }

        /// <summary>
        /// Solves the system of linear equations Ax = b where A is the triangular matrix.
        /// </summary>
        public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite)
        {
            // Solves this * x = b for one right-hand side using Dtrtrs. With overwrite true the
            // solution replaces rightHandSide's contents and that same instance is returned.
            // Otherwise a clone receives the solution.
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");

            // The solution vector reuses the right-hand side's storage, so its length must equal
            // the column count.
            if (columnCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length,
                    "rightHandSide", DimensionType.Column);

            // An upper matrix with fewer rows than columns, or a lower matrix with fewer columns
            // than rows, has no square triangular block that covers every unknown, so both are
            // rejected.
            if (rowCount < columnCount && triangleMode == MatrixTriangleMode.Upper)
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"));
            if (columnCount < rowCount && triangleMode == MatrixTriangleMode.Lower)
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"));

            // Check for singularity
            if (GetDiagonal().AbsoluteMin() == 0d)
                throw new MatrixSingularException();

            // When overwrite is false the clone is solved in place and the caller's vector keeps
            // its values.
            GeneralVector result = rightHandSide;
            if (!overwrite)
                result = (GeneralVector)rightHandSide.Clone();

            MatrixTriangleMode trianglMode = this.triangleMode;
            TransposeOperation transpose = TransposeOperation.None;

            // Row-major storage is passed as its column-major transpose, with the triangle swapped
            // and Transpose requested.
            if (this.elementOrder == MatrixElementOrder.RowMajor)
            {
                // Matrix is stored by rows, so use transpose
                trianglMode = (this.triangleMode == MatrixTriangleMode.Lower) ?
                    MatrixTriangleMode.Upper : MatrixTriangleMode.Lower;
                transpose = TransposeOperation.Transpose;
            }

            int errorFlag;
            // The order passed is result.length with one right-hand side. result.length also
            // serves as the leading dimension of the single column. A positive errorFlag from
            // Dtrtrs reports a zero diagonal entry.
            Kernel.Lapack.Dtrtrs(trianglMode, transpose, this.unitDiagonal,
                result.length, 1, this.data, this.offset, this.stride,
                result.data, result.offset, result.length, out errorFlag);
            if (errorFlag > 0)
                throw new MatrixSingularException();
            else
                return result;
        }

        /// <summary>
        /// Matrix form of the triangular solve. Each column of rightHandSide is a separate system
        /// solved in one Dtrtrs call.
        /// </summary>
        public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");

            // The right-hand side must have as many rows as this matrix has columns.
            if (columnCount != rightHandSide.rowCount)
                throw new DimensionMismatchException(DimensionType.Row,
                    "rightHandSide", DimensionType.Column);

            if (rowCount < columnCount && triangleMode == MatrixTriangleMode.Upper)
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"));
            if (columnCount < rowCount && triangleMode == MatrixTriangleMode.Lower)
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"));

            // Check for singularity
            if (GetDiagonal().AbsoluteMin() == 0d)
                throw new MatrixSingularException();

            // ToGeneralMatrix provides the working copy when overwrite is false.
            GeneralMatrix result = rightHandSide;
            if (!overwrite)
                result = rightHandSide.ToGeneralMatrix();

            MatrixTriangleMode trianglMode = this.triangleMode;
            TransposeOperation transpose = TransposeOperation.None;

            if (this.elementOrder == MatrixElementOrder.RowMajor)
            {
                // Matrix is stored by rows, so use transpose
                trianglMode = (this.triangleMode == MatrixTriangleMode.Lower) ?
                    MatrixTriangleMode.Upper : MatrixTriangleMode.Lower;
                transpose = TransposeOperation.Transpose;
            }

            // The kernel works on the array, offset and stride exposed by dataBlock. Restore is
            // called before the error check, so result is updated from the block on both outcomes.
            Kernel.DoubleDataBlock dataBlock = new Extreme.Mathematics.LinearAlgebra.Kernel.DoubleDataBlock(result);
            int errorFlag;
            Kernel.Lapack.Dtrtrs(trianglMode, transpose, this.unitDiagonal,
                result.rowCount, result.columnCount, this.data, this.offset, this.stride,
                dataBlock.Data, dataBlock.Offset, dataBlock.Stride, out errorFlag);

            dataBlock.Restore(result);

            if (errorFlag > 0)
                throw new MatrixSingularException();
            else
                return result;
        }

        /// <summary>
        /// Solves transpose(this) * X = B for square matrices. The row-major flip turns the
        /// requested Transpose into None on the swapped triangle.
        /// </summary>
        public override GeneralMatrix SolveTranspose(GeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");

            // This overload requires a square matrix, unlike Solve, which allows some rectangular
            // shapes.
            if (rowCount != columnCount)
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquare"));

            // Check for singularity
            if (GetDiagonal().AbsoluteMin() == 0d)
                throw new MatrixSingularException();

            GeneralMatrix result = rightHandSide;
            if (!overwrite)
                result = rightHandSide.ToGeneralMatrix();

            MatrixTriangleMode trianglMode = this.triangleMode;
            // Transpose is the starting request. The row-major branch cancels it because the
            // stored array already reads as the transpose.
            TransposeOperation transpose = TransposeOperation.Transpose;

            if (this.elementOrder == MatrixElementOrder.RowMajor)
            {
                // Matrix is stored by rows, so use transpose
                trianglMode = (this.triangleMode == MatrixTriangleMode.Lower) ?
                    MatrixTriangleMode.Upper : MatrixTriangleMode.Lower;
                transpose = TransposeOperation.None;
            }

            Kernel.DoubleDataBlock dataBlock = new Extreme.Mathematics.LinearAlgebra.Kernel.DoubleDataBlock(result);
            int errorFlag;
            Kernel.Lapack.Dtrtrs(trianglMode, transpose, this.unitDiagonal,
                result.rowCount, result.columnCount, this.data, this.offset, this.stride,
                dataBlock.Data, dataBlock.Offset, dataBlock.Stride, out errorFlag);

            dataBlock.Restore(result);

            if (errorFlag > 0)
                throw new MatrixSingularException();
            else
                return result;
        }

        /// <summary>
        /// Vector form of the transposed solve. Like Solve, it allows a rectangular matrix, here
        /// with at least as many rows as columns.
        /// </summary>
        public override GeneralVector SolveTranspose(GeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");

            if (columnCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length,
                    "rightHandSide", DimensionType.Column);

            // Fewer rows than columns is rejected regardless of triangle mode.
            if (rowCount < columnCount)
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquareInstance"));

            // Check for singularity
            if (GetDiagonal().AbsoluteMin() == 0d)
                throw new MatrixSingularException();

            GeneralVector result = rightHandSide;
            if (!overwrite)
                result = (GeneralVector)rightHandSide.Clone();

            MatrixTriangleMode trianglMode = this.triangleMode;
            // As in the matrix overload, row-major storage changes the request from Transpose to
            // None on the swapped triangle.
            TransposeOperation transpose = TransposeOperation.Transpose;

            if (this.elementOrder == MatrixElementOrder.RowMajor)
            {
                // Matrix is stored by rows, so use transpose
                trianglMode = (this.triangleMode == MatrixTriangleMode.Lower) ?
                    MatrixTriangleMode.Upper : MatrixTriangleMode.Lower;
                transpose = TransposeOperation.None;
            }

            int errorFlag;
            Kernel.Lapack.Dtrtrs(trianglMode, transpose, this.unitDiagonal,
                result.length, 1, this.data, this.offset, this.stride,
                result.data, result.offset, result.length, out errorFlag);
            if (errorFlag > 0)
                throw new MatrixSingularException();
            else
                return result;
        }

        /// <summary>
        /// Builds a view of one row from startColumn to endColumn with step columnStride, for upper
        /// column-major storage. It is also reused for the transposed layouts. The entries sit
        /// stride * columnStride apart. The kind of vector returned depends on where the diagonal
        /// falls within the range.
        /// </summary>
        private Vector GetUpperRow(int row, int startColumn, int endColumn, int columnStride, int length)
        {
            // Every requested column lies left of the diagonal, so the whole row segment is zero.
            if (row > endColumn)
                return new ConstantVector(length, 0d);

            // The segment starts on or right of the diagonal, so every entry is stored. When the
            // first entry is a unit diagonal, UnitBandVector supplies the leading 1 and reads the
            // rest from column startColumn + 1.
            if (row <= startColumn)
            {
                if (unitDiagonal == MatrixDiagonalMode.UnitDiagonal && row == startColumn)
                {
                    if (length == 1)
                        return new ConstantVector(1, 1d);
                    else
                        return new UnitBandVector(length, 0, length - 1, UnitElementPosition.First,
                            data, offset + row + stride * (1 + startColumn), stride * columnStride, true);
                }
                else
                    return new GeneralVector(length, this.data,
                        offset + row + stride * startColumn, stride * columnStride);
            }

            // Find offsets for band vector
            int lower = row - startColumn;
            int upper = length - 1;
            // index is the array position of the diagonal entry (row, row) in column-major
            // storage.
            int index = this.offset + row * (1 + this.stride);
            int increment = this.stride * columnStride;

            if (unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
            {
                // With a unit diagonal the 1 is supplied by UnitBandVector, so reading starts one
                // column to the right.
                index += this.stride;
                return new UnitBandVector(length, lower, upper, UnitElementPosition.First, this.data, index, increment, true);
            }
            else
                return new BandVector(length, lower, upper, this.data, index, increment, true);
        }
        
        /// <summary>
        /// Lower-triangle counterpart of GetUpperRow. A row has stored entries from column 0 up to
        /// the diagonal, and zeros after it.
        /// </summary>
        private Vector GetLowerRow(int row, int startColumn, int endColumn, int columnStride, int length)
        {
            // Every requested column is right of the diagonal, so the segment is zero.
            if (row < startColumn)
                return new ConstantVector(length, 0d);

            // The segment ends on or before the diagonal, so every entry is stored. A unit
            // diagonal at endColumn becomes the last element, supplied as 1 by UnitBandVector with
            // UnitElementPosition.Last.
            if (row >= endColumn)
            {
                if (unitDiagonal == MatrixDiagonalMode.UnitDiagonal && row == endColumn)
                {
                    if (length == 1)
                        return new ConstantVector(1, 1d);
                    else
                        return new UnitBandVector(length, 0, length - 1, UnitElementPosition.Last,
                            data, offset + row + startColumn * stride, stride * columnStride, true);
                }
                else
                    return new GeneralVector(length, this.data,
                        offset + row + stride * startColumn, stride * columnStride);

            }

            // Find offsets for band vector
            int lower = 0;
            // Positions 0 through row - startColumn come from storage, starting at (row,
            // startColumn). The diagonal, if unit, is the last of them.
            int upper = row - startColumn;
            int index = this.offset + row + this.stride * startColumn;
            int increment = this.stride * columnStride;

            if (unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                return new UnitBandVector(length, lower, upper, UnitElementPosition.Last, this.data, index, increment, true);
            else
                return new BandVector(length, lower, upper, this.data, index, increment, true);
        }
       

        /// <summary>
        /// Builds a view of one column from startRow to endRow with step rowStride, for lower
        /// column-major storage. Entries are rowStride apart. The diagonal case analysis mirrors
        /// GetUpperRow with rows and columns exchanged.
        /// </summary>
        private Vector GetLowerColumn(int column, int startRow, int endRow, int rowStride, int length)
        {
            // All requested rows lie above the diagonal, so the segment is zero.
            if (column > endRow)
                return new ConstantVector(length, 0d);

            if (column <= startRow)
            {
                // The first requested row is the unit diagonal. It is supplied as 1, and reading
                // starts one row below it.
                if (unitDiagonal == MatrixDiagonalMode.UnitDiagonal && column == startRow)
                {
                    if (length == 1)
                        return new ConstantVector(1, 1d);
                    else
                        return new UnitBandVector(length, 0, length - 1, UnitElementPosition.First,
                            data, offset + (1 + startRow) + column * stride, rowStride, true);
                }
                else
                    return new GeneralVector(length, this.data,
                       offset + startRow + column * stride, rowStride);
            }

            // Find offsets for band vector
            int lower = column - startRow;
            int upper = length - 1;
            int index = offset + column * (1 + stride);
            int increment = rowStride;

            if (unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
            {
                // The unit diagonal is not read, so the first stored entry is one step past the
                // diagonal position.
                index += increment;
                return new UnitBandVector(length, lower, upper, UnitElementPosition.First, data, index, increment, true);
            }
            else
                return new BandVector(length, lower, upper, this.data, index, increment, true);
        }

        /// <summary>
        /// Upper-triangle counterpart of GetLowerColumn. A column is stored from row 0 down to the
        /// diagonal and is zero below it.
        /// </summary>
        private Vector GetUpperColumn(int column, int startRow, int endRow, int rowStride, int length)
        {
            // Every requested row is below the diagonal, so the segment is zero.
            if (column < startRow)
                return new ConstantVector(length, 0d);

            // The segment ends on or above the diagonal, so every entry is stored. A unit diagonal
            // at endRow is supplied as the last element.
            if (column >= endRow)
            {
                if (unitDiagonal == MatrixDiagonalMode.UnitDiagonal && column == endRow)
                {
                    if (length == 1)
                        return new ConstantVector(1, 1d);
                    else
                        return new UnitBandVector(length, 0, length - 1, UnitElementPosition.Last,
                            data, offset + startRow + column * stride, rowStride, true);
                }
                else
                    return new GeneralVector(length, this.data,
                       offset + startRow + column * stride, rowStride);
            }

            // Find offsets for band vector
            int lower = 0;
            // Positions 0 through column - startRow come from storage starting at (startRow,
            // column).
            int upper = column - startRow;
            int index = offset + startRow + column * stride;
            int increment = rowStride;

            if (unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                return new UnitBandVector(length, lower, upper, UnitElementPosition.Last, data, index, increment, true);
            else
                return new BandVector(length, lower, upper, this.data, index, increment, true);
        }     

        /// <summary>
        /// Returns a view of row `row` over the requested column range. The returned vector reads
        /// the matrix array directly for stored entries.
        /// </summary>
        public override Vector GetRow(int row, int startColumn, int endColumn, int columnStride)
        {
            if (row < 0 || row >= rowCount)
                ThrowException.ArgumentOutOfRange("row");
            if (startColumn < 0 || startColumn >= columnCount)
                ThrowException.ArgumentOutOfRange("startColumn");
            if (endColumn < 0 || endColumn >= columnCount)
                ThrowException.ArgumentOutOfRange("endColumn");

            // With a step other than 1, endColumn is snapped to the last column the step reaches,
            // and length counts the columns visited. Example: startColumn 1, endColumn 8 and step
            // 3 give 7 / 3 = 2, so endColumn = 1 + 3*2 = 7 and length = 3, covering columns 1, 4
            // and 7.
            int length;
            if (columnStride == 1)
                length = 1 + (endColumn - startColumn);
            else
            {
                length = Math.Abs(endColumn - startColumn) / columnStride;
                endColumn = startColumn + columnStride * length++;
            }
            // Row-major upper storage has the same addresses as column-major lower storage of the
            // transpose. So a row here is read as a column by GetLowerColumn, and the lower case
            // uses GetUpperColumn in the same way.
            if (this.triangleMode == MatrixTriangleMode.Upper)
            {
                if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                    return GetUpperRow(row, startColumn, endColumn, columnStride, length);
                else
                    return GetLowerColumn(row, startColumn, endColumn, columnStride, length);
            }
            else
            {
                if (elementOrder == MatrixElementOrder.ColumnMajor)
                    return GetLowerRow(row, startColumn, endColumn, columnStride, length);
                else
                    return GetUpperColumn(row, startColumn, endColumn, columnStride, length);
            }
        }

        /// <summary>
        /// Column counterpart of GetRow. The same range snapping applies to startRow, endRow and
        /// rowStride.
        /// </summary>
        public override Vector GetColumn(int column, int startRow, int endRow, int rowStride)
        {
            if (column < 0 || column >= columnCount)
                ThrowException.ArgumentOutOfRange("column");
            if (startRow < 0 || startRow >= rowCount)
                ThrowException.ArgumentOutOfRange("startRow");
            if (endRow < 0 || endRow >= rowCount)
                ThrowException.ArgumentOutOfRange("endRow");

            int length;
            if (rowStride == 1)
                length = 1 + endRow - startRow;
            else
            {
                length = Math.Abs(endRow - startRow) / rowStride;
                endRow = startRow + rowStride * length++;
            }

            // For row-major storage a column of this matrix is addressed like a row of the
            // transposed, column-major layout. It is therefore served by GetLowerRow or
            // GetUpperRow with the triangle swapped.
            if (this.triangleMode == MatrixTriangleMode.Upper)
            {
                if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                    return GetUpperColumn(column, startRow, endRow, rowStride, length);
                else
                    return GetLowerRow(column, startRow, endRow, rowStride, length);
            }
            else
            {
                if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                    return GetLowerColumn(column, startRow, endRow, rowStride, length);
                else
                    return GetUpperRow(column, startRow, endRow, rowStride, length);
            }
        }

        /// <summary>
        /// Multiplies each element of the matrix by a scalar value.
        /// </summary>
        public override Matrix Multiply(double factor)
        {
            // Scales the stored triangle in place and returns this instance. A factor of 1 returns
            // before any check, so it also works on a unit-diagonal matrix.
            if (factor == 1d)
                return this;

            // A unit diagonal is fixed at 1 and cannot be scaled, so every other factor, including
            // 0, throws.
            if (unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                throw new ComponentReadOnlyException();

            // The condition is true for column-major lower and for row-major upper storage. In
            // both, segment i starts at the diagonal (i, i), at offset + i * (stride + 1), and
            // runs contiguously for columnCount - i elements. Example: a 3x3 column-major lower
            // matrix with stride 3 scales 3 elements from 0, 2 from 4 and 1 from 8.
            if (elementOrder == MatrixElementOrder.ColumnMajor ^ triangleMode == MatrixTriangleMode.Upper)
            {
                for (int i = 0; i < columnCount; i++)
                    Kernel.Level1.Dscal(columnCount - i, factor, data, offset + i * (stride + 1), 1);
            }
            else
            {
                // In the other layouts, segment i starts at the top of column (or row) i and holds
                // i + 1 elements. This mirrors the branch above and assumes a square shape.
                for (int i = 0; i < rowCount; i++)
                    Kernel.Level1.Dscal(i + 1, factor, data, offset + i * stride, 1);
            }
            return this;
        }

        /// <summary>
        /// Multiplies this matrix by another matrix and returns the result.
        /// </summary>
        public override Matrix Multiply(
            MatrixOperationSide side, TransposeOperation transposeA, TransposeOperation transposeB,
            Matrix matrix)
        {
            // Triangular operands go to the base implementation. On the left side, an operand that
            // is not symmetric is handed back to its own Multiply on the right side, with
            // transposeA and transposeB exchanged. The code after that point therefore runs with
            // side Right or with a symmetric operand. It builds a new GeneralMatrix using Dtrmm
            // for the square block and Dgemm for any rectangular block.
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            // If matrix is triangular, handle the special case separately
            if (matrix is TriangularMatrix)
                return base.Multiply(side, transposeA, transposeB, matrix);

            // DTRMM can't deal with B being non-general or symmetric. Swap operands and possibly
            // switch sides temporarily.
            if (side == MatrixOperationSide.Left && !(matrix is SymmetricMatrix))
                return matrix.Multiply(MatrixOperationSide.Right, transposeB, transposeA, this);

            // Find out how many rows or columns matrices A and B are supposed
            // to have, and apply possible transpositions
            int m;
            // m is the row count of op(this), k2 its column count, and k the column count of
            // op(matrix). Example: a 4x3 this and a 3x5 matrix, both untransposed, give m = 4, k2
            // = 3 and k = 5, so the result is 4x5.
            if (transposeA == TransposeOperation.None || transposeA == TransposeOperation.Conjugate)
            {
                m = rowCount;
            }
            else
            {
                m = columnCount;
            }

            int k2;
            if (transposeA == TransposeOperation.None || transposeA == TransposeOperation.Conjugate)
            {
                k2 = columnCount;
            }
            else
            {
                k2 = rowCount;
            }

            int k;
            // The inner dimension k2 must match rows of the operand, or its columns when the
            // operand is transposed. Otherwise DimensionMismatchException is thrown.
            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
            {
                if (k2 != matrix.rowCount)
                    throw new DimensionMismatchException();

                k = matrix.columnCount;
            }
            else
            {
                if (k2 != matrix.columnCount)
                    throw new DimensionMismatchException();

                k = matrix.rowCount;
            }

            MatrixTriangleMode triangleMode = this.triangleMode;
            // As in the other kernel calls, row-major storage becomes its column-major transpose
            // with the triangle swapped and transposeA toggled. Conjugate is treated as None.
            if (elementOrder == MatrixElementOrder.RowMajor)
            {
                // If matrix is stored by rows, we need to transpose in order
                // to make the matrix column-major (internally).
                triangleMode = (this.triangleMode == MatrixTriangleMode.Lower) ?
                    MatrixTriangleMode.Upper : MatrixTriangleMode.Lower;

                switch (transposeA)
                {
                    case TransposeOperation.None: transposeA = TransposeOperation.Transpose; break;
                    case TransposeOperation.Conjugate: transposeA = TransposeOperation.Transpose; break;
                    default: transposeA = TransposeOperation.None; break;
                }
            }

            // Create temporary general matrix for result matrix
            GeneralMatrix result = new GeneralMatrix(m, k);
            // B is set only for an upper matrix with more columns than rows. It holds the rows of
            // op(matrix) that meet the extra columns and is read only by the trailing Dgemm.
            GeneralMatrix B = null;

            // If transposeA is TransposeOperation.None and the row count of B is larger than the
            // row count of A, then we need to operate on the mxk submatrix
            // starting at the first row, to produce the mxk first submatrix
            // of the result.
            if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
            {
                // Get the mxk submatrix of B, and also store in result
                matrix.GetSubmatrix(0, Math.Min(m, k2) - 1, 0, k - 1).CopyTo(result);

                // We want to calculate the result of this matrix times the rectangular
                // part of matrix B below this first submatrix. Store that submatrix
                // in a local variable for later processing.
                if (this.triangleMode == MatrixTriangleMode.Upper && k2 > m)
                {
                    // Rows m through k2 - 1 of the operand are the ones multiplied by the extra
                    // columns of an upper matrix. A non-general submatrix is converted so that its
                    // array can be passed to Dgemm.
                    Matrix temp = matrix.GetSubmatrix(m, k2 - 1, 0, k -1);
                    B = temp as GeneralMatrix;
                    if (null == B)
                        B = temp.ToGeneralMatrix();
                }
            }
            else
            {
                // Get the transpose of the mxk submatrix
                matrix.GetSubmatrix(0, m - 1, 1, 0, k - 1, 1, TransposeOperation.Transpose).CopyTo(result);

                // Get the pointer in the right place, as above.
                if (this.triangleMode == MatrixTriangleMode.Upper && k2 > m)
                {
                    // Same extraction as above, taken from the transposed operand.
                    Matrix temp = matrix.GetSubmatrix(m, k2 - 1, 1, 0, k - 1, 1, TransposeOperation.Transpose);
                    B = temp as GeneralMatrix;
                    if (null == B)
                        B = temp.ToGeneralMatrix();
                }
            }

            // Multiply the square part first
            int squareSize = Math.Min(m, k2);

            // For a lower matrix with more rows than columns, rows k2 onward form a full block.
            // Dgemm multiplies it by the top of result before Dtrmm overwrites those rows in
            // place. Reversing the order would feed already-multiplied values into the block
            // product.
            if (this.triangleMode == MatrixTriangleMode.Lower && m > k2)
            {
                // The block starts at row k2: k2 elements past offset in column-major order, or k2
                // * stride in row-major order.
                int startIndex = this.offset;
                if (elementOrder == MatrixElementOrder.ColumnMajor)
                    startIndex += k2;
                else
                    startIndex += k2 * stride;

                // A beta of 0 makes Dgemm overwrite rows k2 onward of result.
                Kernel.Level3.Dgemm(transposeA, transposeB,
                    m - k2, k, k2, 1d, data, startIndex, stride, result.data, result.offset, result.stride, 0d,
                    result.data, result.offset + k2, result.stride);
            }

            // The kernels read column-major storage, so a row-major general operand is described
            // to Dgemm by toggling transposeB. Dtrmm does not use transposeB.
            GeneralMatrix generalMatrix = matrix as GeneralMatrix;
            if (null != generalMatrix && generalMatrix.elementOrder == MatrixElementOrder.RowMajor)
            {
                switch (transposeB)
                {
                    case TransposeOperation.None: transposeB = TransposeOperation.Transpose; break;
                    case TransposeOperation.Conjugate: transposeB = TransposeOperation.Transpose; break;
                    default: transposeB = TransposeOperation.None; break;
                }
            }

            // Dtrmm receives the opposite of the side argument. With side Right, this puts the
            // triangular factor on the left of result.
            MatrixOperationSide switchedSide = (side == MatrixOperationSide.Left) ? MatrixOperationSide.Right : MatrixOperationSide.Left;
            side = switchedSide;

            // Dtrmm multiplies the leading squareSize rows of result in place by the triangular
            // block.
            Kernel.Level3.Dtrmm(
                side, triangleMode, transposeA, unitDiagonal,
                squareSize, result.columnCount, 1d,
                data, offset, stride,
                result.data, result.offset, result.stride);

            // If the rest of the matrix B is no empty (i.e. the tranpose of
            // this matrix is upper triangular with fewer columns than rows),
            // add this rest to the result matrix
            if (this.triangleMode == MatrixTriangleMode.Upper)
            {
                // The columns of an upper matrix beyond its rows start at column squareSize. Their
                // product with B is added to result with beta 1.
                if (k2 > m)
                {
                    int startIndex = this.offset;
                    if (elementOrder == MatrixElementOrder.ColumnMajor)
                        startIndex += squareSize * stride;
                    else
                        startIndex += squareSize;

                    Kernel.Level3.Dgemm(
                        transposeA, transposeB,
                        m, k, k2 - m,
                        1d, data, startIndex, stride, B.data, B.offset, B.stride,
                        1d, result.data, result.offset, result.stride);
                }
                else if (k2 < m)
                {
                    // Zero out the tail of the result matrix
                    for (int i = k2; i < m; i++)
                        result.GetRow(i).SetValue(0d);
                }
            }

            // result is a new GeneralMatrix, and only its storage is written by the kernels.
            return result;
        }

        /// <summary>
        /// Computes generalMatrix * triangularMatrix by copying the first
        /// triangularMatrix.columnCount columns of generalMatrix into a general result. Dtrmm then
        /// multiplies that result in place from the right.
        /// </summary>
        public static GeneralMatrix Multiply(GeneralMatrix generalMatrix, TriangularMatrix triangularMatrix)
        {
            if (generalMatrix == null)
                ThrowException.ArgumentNull("generalMatrix");
            if (triangularMatrix == null)
                ThrowException.ArgumentNull("triangularMatrix");

            GeneralMatrix result = generalMatrix.GetSubmatrix(0, generalMatrix.rowCount - 1, 0, triangularMatrix.columnCount - 1).ToGeneralMatrix();

            MatrixTriangleMode triangleMode = triangularMatrix.triangleMode;
            TransposeOperation transpose = TransposeOperation.None;

            // Row-major storage is passed as its transpose, with the triangle swapped and
            // Transpose requested.
            if (triangularMatrix.elementOrder == MatrixElementOrder.RowMajor)
            {
                // Matrix is stored by rows, so use transpose
                triangleMode = (triangularMatrix.triangleMode == MatrixTriangleMode.Lower) ?
                        MatrixTriangleMode.Upper : MatrixTriangleMode.Lower;
                transpose = TransposeOperation.Transpose;
            }

            Kernel.Level3.Dtrmm(MatrixOperationSide.Right, triangleMode, transpose, triangularMatrix.unitDiagonal,
                result.rowCount, result.columnCount, 1.0, triangularMatrix.data,
                triangularMatrix.offset, triangularMatrix.stride,
                result.data, result.offset, result.stride);

            return result;
        }

        /// <summary>
        /// Returns a value indicating whether the matrix is singular.
        /// </summary>
        /// <remarks>
        /// This method throws an exception if the matrix is not square.
        /// </remarks>
        public override bool IsSingular()
        {
            // Only the stored diagonal is inspected; a unit-diagonal matrix is never singular.
            if (rowCount != columnCount)
                // Matrix is not square
                throw Matrix.NotSquareException();

            if (unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                return false;

            // The diagonal steps stride + 1 in both element orders. Example: with stride 3 the
            // diagonal is read at offset, offset + 4 and offset + 8. Only an exact 0 counts as
            // singular.
            int i = offset;
            for (int n = 0; n < rowCount; n++)
            {
                if (data[i] == 0d)
                    return true;

                i += (stride + 1);
            }
            return false;
        }

        /// <summary>
        /// Returns the determinant of the matrix if the matrix is square.
        /// </summary>
        /// <returns>
        /// A double-precision floating-point number.
        /// </returns>
        public override double GetDeterminant()
        {
            if (rowCount != columnCount)
                // Matrix is not square
                throw Matrix.NotSquareException();

            // The determinant of a triangular matrix is the product of its diagonal, which for a
            // unit diagonal is 1.
            if (unitDiagonal == MatrixDiagonalMode.UnitDiagonal)
                return 1d;

            int i = offset;
            // The product starts from the first diagonal element and multiplies in the rest at
            // steps of stride + 1. Example: diagonal 2, 3 and 4 gives 24.
            double determinant = data[offset];
            for (int n = 1; n < rowCount; n++)
            {
                i += (stride + 1);
                determinant *= data[i];
            }
            return determinant;
        }

        public override Matrix GetInverse()
        {
            if (rowCount != columnCount)
                // Matrix is not square
                throw Matrix.NotSquareException();

            int errorFlag;
            // The shallow copy plus CloneData gives the result its own column-major array with
            // offset 0. Dtrtri can then invert it in place while this matrix stays unchanged. The
            // triangle and diagonal modes carry over to the inverse.
            TriangularMatrix result = (TriangularMatrix)this.ShallowCopy();
            result.CloneData();
            Kernel.Lapack.Dtrtri(triangleMode, unitDiagonal, rowCount,
                result.data, result.offset, result.stride,
                out errorFlag);

            // A positive errorFlag from Dtrtri reports a zero on the diagonal.
            if (errorFlag > 0)
                // Matrix is singular
                throw new MatrixSingularException();

            return result;
        }

        public override double EstimateConditionNumber()
        {
            if (rowCount != columnCount)
                // Matrix is not square
                throw Matrix.NotSquareException();

            // The kernel reads column-major storage, so a row-major matrix is first copied into
            // column-major order.
            if (elementOrder == MatrixElementOrder.RowMajor)
            {
                // The copy is column-major, so the recursive call reaches the kernel path and this
                // matrix is left unchanged.
                TriangularMatrix copy = (TriangularMatrix)this.ShallowCopy();
                copy.CloneData();
                return copy.EstimateConditionNumber();
            }

            int errorFlag;
            double condition;
            // Dtrcon returns the reciprocal of the 1-norm condition number estimate, so it is
            // inverted here. A reciprocal of 0 produces positive infinity.
            Kernel.Lapack.Dtrcon(MatrixNorm.OneNorm, triangleMode, unitDiagonal, rowCount,
                data, offset, stride, out condition, out errorFlag);

            return 1d / condition;
        }

        public override void CloneData()
        {
            // Always produces column-major storage with offset 0 and stride rowCount.
            CloneData(MatrixElementOrder.ColumnMajor);
        }

        /// <summary>
        /// Replaces data with a new rowCount * columnCount array holding only the stored triangle.
        /// The other triangle of the new array stays zero. Afterward offset is 0, the stride is the
        /// new leading dimension and elementOrder is the requested order. The matrix no longer
        /// shares storage with any other object.
        /// </summary>
        public void CloneData(MatrixElementOrder elementOrder)
        {
            double[] newData = new double[rowCount * columnCount];
            // Same order: Dlacpy copies the triangle. Row-major storage is described to it as the
            // column-major transpose, with swapped dimensions and triangle.
            if (this.elementOrder == elementOrder)
            {
                // This copies the whole stored triangle, with the destination leading dimension
                // matching the element order.
                if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                    Kernel.Lapack.Dlacpy(this.triangleMode, rowCount, columnCount, data, offset, stride, newData, 0, rowCount);
                else
                    Kernel.Lapack.Dlacpy(this.triangleMode == MatrixTriangleMode.Upper ? MatrixTriangleMode.Lower : MatrixTriangleMode.Upper,
                        columnCount, rowCount, data, offset, stride, newData, 0, columnCount);
                // The stride chosen here is the leading dimension of the new array. Column-major
                // storage steps rowCount between columns; row-major steps columnCount between rows.
                if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                    stride = rowCount;
                else
                    stride = columnCount;
            }
            else
            {
                // Column-major to row-major: each stored (i, j) moves to newData[i * columnCount +
                // j]. Example: with 3 columns, (1,2) lands at index 5.
                if (this.elementOrder == MatrixElementOrder.ColumnMajor)
                {
                    if (this.triangleMode == MatrixTriangleMode.Upper)
                    {
                        // The upper loop visits columns i through columnCount - 1 of each row,
                        // including the diagonal.
                        for (int i = 0; i < rowCount; i++)
                            for (int j = i; j < columnCount; j++)
                                newData[i * columnCount + j] = data[offset + i + stride * j];
                    }
                    else
                    {
                        for (int i = 0; i < rowCount; i++)
                            for (int j = 0; j <= i; j++)
                                newData[i * columnCount + j] = this.data[offset + i + stride * j];
                    }
                    // Row-major rows are columnCount apart in the new array.
                    stride = columnCount;
                }
                else
                {
                    // Row-major to column-major: each stored (i, j) moves to newData[i + rowCount
                    // * j].
                    if (this.triangleMode == MatrixTriangleMode.Upper)
                    {
                        for (int i = 0; i < rowCount; i++)
                            for (int j = i; j < columnCount; j++)
                                newData[i + rowCount * j] = data[offset + i * stride + j];
                    }
                    else
                    {
                        for (int i = 0; i < rowCount; i++)
                            for (int j = 0; j <= i; j++)
                                newData[i + rowCount * j] = data[offset + i * stride + j];
                    }
                    // Column-major columns are rowCount apart in the new array.
                    stride = rowCount;

                }
            }
            // These assignments follow the copy loops because the loops still read the old array
            // through the old offset and order.
            offset = 0;
            data = newData;
            this.elementOrder = elementOrder;
        }

        /// <summary>
        /// When overridden in a derived class, populates a
        /// <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with
        /// the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/>
        /// to populate with data.</param>
        /// <param name="context">The destination (see
        /// <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this
        /// serialization.</param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Adds the base data, then "uplo" and "diag" as integers and the array from
            // GetComponents under "data". The serialization constructor reads these same names
            // back.
            if (info == null)
                ThrowException.ArgumentNull("info");

            base.GetObjectData(info, context);

            double[] componentArray = GetComponents();

            info.AddValue("uplo", (int)this.triangleMode);
            info.AddValue("diag", (int)this.unitDiagonal);
            info.AddValue("data", componentArray, componentArray.GetType());
        }
        /// <summary>
        /// Exposes the raw array, including the unused triangle and any data before offset. The
        /// layout needed to read it is given by ElementOrder together with StorageOffset and
        /// StorageIncrement.
        /// </summary>
        double[] IDoubleStorage.StorageArray
        {
            get { return this.data; }
        }

        int IDoubleStorage.StorageOffset
        {
            get { return this.offset; }
        }

        /// <summary>
        /// The increment reported is the stride, the leading dimension of the storage.
        /// </summary>
        int IDoubleStorage.StorageIncrement
        {
            get { return this.stride; }
        }
        #endregion Methods
    }
}
