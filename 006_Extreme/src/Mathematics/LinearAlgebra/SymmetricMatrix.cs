using System;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a symmetric matrix. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// When creating a SymmetricMatrix, memory is allocated to configure the column-major 
    /// array of components. In simple scenarios, that will be all you need to know about the 
    /// internal workings of the matrix object. However, it is sometimes necessary to hand over 
    /// information about the configuration of your matrix object to external functions.
    /// </para>
    /// <para>
    /// Only one triangular half of the matrix components is used. Because a symmetric matrix can only have the 
    /// same number of columns and rows, only the dimension of a symmetric matrix needs to be specified. 
    /// </para>
    /// <para>
    /// The total memory used by the matrix is equal to
    /// <code>sizeof(double) * dimension * dimension</code>. The object itself uses a little bit
    /// of additional memory as overhead.
    /// </para>
    /// </remarks>
    /// <seealso cref="GeneralMatrix"/>
    /// <seealso cref="Matrix"/>
    /// <seealso cref="Vector"/>
    [Serializable]
    [DebuggerTypeProxy(typeof(SymmetricMatrixProxy))]
    public sealed class SymmetricMatrix : Matrix, ISerializable, IDoubleStorage
    {
        internal double[] data;
        internal int stride, offset;
        internal MatrixTriangleMode triangleMode;

        /// <summary>
        /// Initializes a new instance of the SymmetricMatrix class.
        /// </summary>
        /// <param name="dimension">The dimension of the square matrix.</param>
        public SymmetricMatrix(int dimension)
            : base(dimension, dimension)
        {
            data = new double[dimension * dimension];
            stride = rowCount;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SymmetricMatrix"/> class whose
        /// components are stored in the specified double array.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The <see cref="SymmetricMatrix"/> class can also use an existing column-major storage
        /// array of double-precision numbers.
        /// </para>
        /// </remarks>
        public SymmetricMatrix(int dimension, double[] data, MatrixTriangleMode triangleMode)
            : this(dimension, data, triangleMode, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SymmetricMatrix"/> class whose
        /// components are stored in the specified double array.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The <see cref="SymmetricMatrix"/> class can also use an existing column-major storage
        /// array of double-precision numbers. If <paramref name="reuseComponentArray"/> is
        /// <see langword="false"/>, the components are copied to a new array.
        /// </para>
        /// </remarks>
        public SymmetricMatrix(
            int dimension,
            double[] data,
            MatrixTriangleMode triangleMode,
            bool reuseComponentArray)
            : base(dimension, dimension)
        {
            this.data = data;
            stride = rowCount;
            this.triangleMode = triangleMode;

            // With reuse, this object aliases the caller's array and writes go straight into it.
            if (!reuseComponentArray)
                CloneData();
        }

        /// <summary>
        /// Used for views into another matrix's storage; offset and stride describe where the
        /// dimension-by-dimension block lives inside data.
        /// </summary>
        internal SymmetricMatrix(
            int dimension,
            double[] data,
            MatrixTriangleMode triangleMode,
            int offset,
            int stride,
            bool reuseComponentArray)
            : base(dimension, dimension)
        {
            this.data = data;
            this.offset = offset;
            this.stride = stride;
            this.triangleMode = triangleMode;

            if (!reuseComponentArray)
                CloneData();
        }

        #region Deserialization

        /// <summary>
        /// Serialized data is always written compact by GetObjectData, so stride is the dimension
        /// and offset stays zero.
        /// </summary>
        private SymmetricMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            triangleMode = (MatrixTriangleMode)info.GetInt32("uplo");

            data = (double[])info.GetValue("data", typeof(double[]));
            stride = rowCount;
        }

        #endregion

        /// <summary>
        /// Extracts a symmetric submatrix from a specified matrix.
        /// </summary>
        public static SymmetricMatrix Extract(
            GeneralMatrix matrix,
            int dimension,
            int startRow,
            int startColumn,
            MatrixTriangleMode triangleMode,
            bool reuseComponentArray)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");
            if (dimension < 0)
                ThrowException.ArgumentOutOfRange("dimension");
            if (startRow < 0 || startRow >= matrix.rowCount)
                ThrowException.ArgumentOutOfRange("startRow");
            if (startColumn < 0 || startColumn >= matrix.columnCount)
                ThrowException.ArgumentOutOfRange("startColumn");

            // The square block must fit inside the source; startRow and startColumn alone are
            // checked against the bounds above, so the far corner is checked here.
            if ((startRow + dimension) > matrix.rowCount)
                throw new ArgumentException(Resources.GetString("dimensionMismatchNotEnoughRows"));
            if ((startColumn + dimension) > matrix.columnCount)
                throw new ArgumentException(Resources.GetString("dimensionMismatchNotEnoughColumns"));

            SymmetricMatrix submatrix;

            if (matrix.ElementOrder == MatrixElementOrder.ColumnMajor)
            {
                // The submatrix shares the source array; its first element is at (startRow,
                // startColumn) and the source stride is kept, so later writes through either
                // object are visible in both unless the data is cloned below.
                submatrix = new SymmetricMatrix(
                    dimension,
                    matrix.data,
                    triangleMode,
                    matrix.offset + startRow + matrix.stride * startColumn,
                    matrix.stride,
                    true);
            }
            else
            {
                // A row-major source seen through column-major addressing is the transpose, so the
                // stored triangle flips: the lower triangle of the row-major block is the upper
                // triangle of the view.
                int newTriangleMode = (triangleMode == MatrixTriangleMode.Lower)
                    ? (int)MatrixTriangleMode.Upper : (int)MatrixTriangleMode.Lower;
                triangleMode = (MatrixTriangleMode)newTriangleMode;

                submatrix = new SymmetricMatrix(
                    dimension,
                    matrix.data,
                    triangleMode,
                    matrix.offset + startRow * matrix.stride + startColumn,
                    matrix.stride,
                    true);
            }

            if (!reuseComponentArray)
                submatrix.CloneData();

            return submatrix;
        }

        /// <summary>
        /// Extracts a symmetric submatrix from a specified matrix.
        /// </summary>
        public static SymmetricMatrix Extract(
            Matrix matrix,
            int dimension,
            int startRow,
            int startColumn,
            MatrixTriangleMode triangleMode)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");
            if (dimension < 0)
                ThrowException.ArgumentOutOfRange("dimension");
            if (startRow < 0 || startRow >= matrix.rowCount)
                ThrowException.ArgumentOutOfRange("startRow");
            if (startColumn < 0 || startColumn >= matrix.columnCount)
                ThrowException.ArgumentOutOfRange("startColumn");

            if ((startRow + dimension) > matrix.rowCount)
                throw new ArgumentException(Resources.GetString("dimensionMismatchNotEnoughRows"));
            if ((startColumn + dimension) > matrix.columnCount)
                throw new ArgumentException(Resources.GetString("dimensionMismatchNotEnoughColumns"));

            SymmetricMatrix submatrix = new SymmetricMatrix(dimension);

            // Upper mode copies row segments to the right of the diagonal into column segments
            // from the diagonal down; since the result is symmetric, row i of the upper part
            // equals column i of the lower part. This fills the triangle the new matrix stores by
            // default.
            if (triangleMode == MatrixTriangleMode.Upper)
            {
                for (int i = 0; i < dimension; i++)
                {
                    matrix.GetRow(startRow + i, startColumn + i, startColumn + dimension - 1)
                        .CopyTo(submatrix.GetColumn(i, i, dimension - 1));
                }
            }
            else
            {
                for (int i = 0; i < dimension; i++)
                {
                    matrix.GetColumn(startColumn + i, startRow + i, startRow + dimension - 1)
                        .CopyTo(submatrix.GetColumn(i, i, dimension - 1));
                }
            }

            return submatrix;
        }

        /// <summary>
        /// Creates a new symmetric matrix by taking the product of a matrix with its transpose.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The product of a matrix and its transpose is a symmetric matrix. This method
        /// will only compute the triangular part of the matrix in the <see cref="SymmetricMatrix"/>
        /// class.
        /// </para>
        /// </remarks>
        public static SymmetricMatrix FromOuterProduct(Matrix matrix)
        {
            return FromOuterProduct(matrix, MatrixOperationSide.Left);
        }

        /// <summary>
        /// Creates a new symmetric matrix by taking the product of a matrix with its transpose.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The product of a matrix and its transpose is a symmetric matrix. This method
        /// will only compute the triangular part of the matrix in the <see cref="SymmetricMatrix"/>
        /// class.
        /// </para>
        /// </remarks>
        public static SymmetricMatrix FromOuterProduct(Matrix matrix, MatrixOperationSide side)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            SymmetricMatrix result;

            // For Left the product is AᵀA, so the result size is the column count and the inner
            // dimension the row count; Right swaps them.
            int n = (side == MatrixOperationSide.Left) ? matrix.columnCount : matrix.rowCount;
            int k = (side == MatrixOperationSide.Left) ? matrix.rowCount : matrix.columnCount;
            result = new SymmetricMatrix(n);

            GeneralMatrix m = matrix as GeneralMatrix;
            if (m == null)
                m = matrix.ToGeneralMatrix();

            // A row-major array read as column-major is the transpose, so swapping the side makes
            // Dsyrk still compute AᵀA for Left or AAᵀ for Right.
            if (m.elementOrder == MatrixElementOrder.RowMajor)
                side = (side == MatrixOperationSide.Left) ? MatrixOperationSide.Right : MatrixOperationSide.Left;

            if (side == MatrixOperationSide.Left)
            {
                Kernel.Level3.Dsyrk(
                    result.triangleMode,
                    TransposeOperation.Transpose,
                    n, k,
                    1.0,
                    m.data, m.offset, m.stride,
                    0.0,
                    result.data, result.offset, result.stride);
            }
            else
            {
                Kernel.Level3.Dsyrk(
                    result.triangleMode,
                    TransposeOperation.None,
                    n, k,
                    1.0,
                    m.data, m.offset, m.stride,
                    0.0,
                    result.data, result.offset, result.stride);
            }

            return result;
        }

        /// <summary>
        /// Gets a value that determined which part of the matrix is stored.
        /// </summary>
        public MatrixTriangleMode TriangleMode
        {
            get { return triangleMode; }
        }

        /// <summary>
        /// Gets a value that determines how elements are stored in the matrix.
        /// </summary>
        /// <remarks>
        /// Symmetrical matrices are always stored in column-major order.
        /// </remarks>
        public override MatrixElementOrder ElementOrder
        {
            get { return MatrixElementOrder.ColumnMajor; }
        }

        /// <summary>
        /// Returns a value that indicates whether a component is writable.
        /// The matrix, or the component, is not writable if a call to
        /// <see cref="Matrix.SetValue"/> will throw an
        /// <see cref="InvalidOperationException"/>.
        /// </summary>
        public override bool IsComponentWritable(int row, int column)
        {
            return true;
        }

        /// <summary>
        /// Gets a value that indicates whether the matrix is a symmetric matrix.
        /// </summary>
        public override bool IsSymmetrical
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value that indicates whether this matrix contains mostly zeros.
        /// </summary>
        public override bool IsSparse
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the value of a matrix component by specifying the row and column.
        /// </summary>
        public override double GetValue(int row, int column)
        {
            // For row > column the element lies in the lower triangle; with Upper storage it is
            // read from the mirrored position (column, row), i.e. data[offset + column * stride +
            // row] written as row * stride + column. Example: stride 4, element (3,1) in Upper
            // mode reads index 3 * 4 + 1 = 13, the slot for (1,3).
            if (row > column)
            {
                return (triangleMode == MatrixTriangleMode.Upper)
                    ? data[offset + row * stride + column]
                    : data[offset + row + stride * column];
            }
            else
            {
                // On or above the diagonal, Upper mode reads directly at row + stride * column,
                // while Lower mode reads the mirror (column, row). Both branches agree on the
                // diagonal, so either may be used there.
                return (triangleMode == MatrixTriangleMode.Upper)
                    ? data[offset + row + stride * column]
                    : data[offset + row * stride + column];
            }
        }

        /// <summary>
        /// Stores a new value in the component at the specified column and row.
        /// </summary>
        public override void SetValue(double value, int row, int column)
        {
            // Writes go only to the stored triangle: a value set at (row, column) lands at the
            // same slot that GetValue reads for (column, row), so setting either mirror image
            // updates both logically.
            if (triangleMode == MatrixTriangleMode.Upper)
            {
                if (row < column)
                    data[offset + row + stride * column] = value;
                else
                    data[offset + row * stride + column] = value;
            }
            else
            {
                if (row < column)
                    data[offset + row * stride + column] = value;
                else
                    data[offset + row + stride * column] = value;
            }
        }

        /// <summary>
        /// Gets a vector containing the elements of the matrix diagonal as its components.
        /// </summary>
        /// <param name="index">Determines which diagonal to return. 
        /// 0 returns the main diagonal,
        /// Numbers greater than zero return vectors from diagonals above the 
        /// main diagonal, with 1 being the first diagonal above the main diagonal. (Also
        /// referred to as the <I>super-diagonals.</I>)
        /// Negative numbers return vectors from diagonals below the main diagonal, with -1
        /// being the first diagonal below the main diagonal. (Also referred to as the
        /// <I>sub-diagonals.</I>)
        /// </param>
        /// <returns>A new vector containing the components of the specified diagonal as its components.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> &lt;= -<see cref="Matrix.RowCount"/> or 
        /// <paramref name="index"/> &gt;= <see cref="Matrix.ColumnCount"/>.
        /// </exception>
        /// <remarks>
        /// <para>
        /// The number of elements in the returned vector can be determined by inspecting its
        /// <see cref="Vector.Length"/> property. It will be the number of elements
        /// contained in the intersection of the diagonal and the matrix.
        /// </para>
        /// </remarks>
        public override Vector GetDiagonal(int index)
        {
            if (index <= -rowCount)
                ThrowException.ArgumentOutOfRange("index");
            if (index >= columnCount)
                ThrowException.ArgumentOutOfRange("index");

            // Because the matrix is symmetric, diagonal k and diagonal -k hold the same values, so
            // only the magnitude matters; the sign is then chosen to point into the stored
            // triangle.
            index = Math.Abs(index);
            if (triangleMode == MatrixTriangleMode.Lower)
                index = -index;

            // A positive index walks a super-diagonal starting at column index (offset + index *
            // stride); a negative one walks a sub-diagonal starting at row -index. The step 1 +
            // stride moves one row and one column at a time. Example: dimension 4, stride 4, index
            // -2 gives length 2 starting at offset + 2.
            if (index > 0)
                return new GeneralVector(Math.Min(rowCount, columnCount - index),
                    data, offset + index * stride, 1 + stride);
            else
                return new GeneralVector(Math.Min(rowCount + index, columnCount),
                    data, offset - index, 1 + stride);
        }

        /// <summary>
        /// Applies a transformation  expressed as a <see cref="RealFunction"/>
        /// to the matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// You can use this to have mathematical functions such as <see cref="Functions.Sqrt"/>
        /// apply to the matrix.
        /// </para>
        /// </remarks>
        public SymmetricMatrix ApplyMatrixFunction(RealFunction function)
        {
            if (function == null)
                ThrowException.ArgumentNull("function");

            // Uses A = V diag(λ) Vᵀ, so f(A) is the sum of f(λi) times vi viᵀ, built one rank-one
            // update at a time into a zeroed result.
            SymmetricEigenvalueDecomposition decomp = new SymmetricEigenvalueDecomposition(this);
            GeneralMatrix eigenvectorMatrix = decomp.Eigenvectors;
            GeneralVector eigenvalues = decomp.Eigenvalues;

            SymmetricMatrix result = new SymmetricMatrix(rowCount);
            for (int i = 0; i < rowCount; i++)
            {
                result.AddOuterProduct(function(eigenvalues[i]), eigenvectorMatrix.GetColumn(i));
            }
            return result;
        }

        /// <summary>
        /// Clones the internal data and starts using the new data.
        /// </summary>
        public override void CloneData()
        {
            // Only the stored triangle is copied; the other half of the new array stays zero,
            // which GetValue never reads.
            double[] newData = new double[rowCount * columnCount];
            Kernel.Lapack.Dlacpy(triangleMode, rowCount, rowCount,
                data, offset, stride,
                newData, 0, rowCount);
            // After cloning, storage is compact: stride equals the dimension and offset is zero,
            // regardless of the view it came from.
            stride = rowCount;
            offset = 0;
            data = newData;
        }

        #region Arithmetic operations

        /// <summary>
        /// Subtracts a vector times its transpose from this matrix.
        /// </summary>
        /// <exception cref="DimensionMismatchException"/>
        public SymmetricMatrix SubtractOuterProduct(Vector vector)
        {
            return AddOuterProduct(-1.0, vector);
        }

        /// <summary>
        /// Adds a vector times its transpose to this matrix.
        /// </summary>
        /// <exception cref="DimensionMismatchException"/>
        public SymmetricMatrix AddOuterProduct(Vector vector)
        {
            return AddOuterProduct(1.0, vector);
        }

        /// <summary>
        /// Adds the product of a factor and a vector times its transpose to this symmetric matrix.
        /// </summary>
        /// <exception cref="DimensionMismatchException"/>
        public SymmetricMatrix AddOuterProduct(double factor, Vector vector)
        {
            if (vector == null)
                ThrowException.ArgumentNull("vector");
            if (vector.length != rowCount)
                throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Row);

            // Shortcut if factor is 0.
            if (factor == 0.0)
                return this;

            GeneralVector v1 = vector as GeneralVector;
            if (v1 != null)
            {
                // Simple case. Call BLAS routine directly.
                Kernel.Level2.Dsyr(triangleMode, rowCount, factor, v1.data, v1.offset, v1.stride,
                    data, offset, stride);

                return this;
            }

            // Only the nonzero range of a band vector contributes, so the update is a smaller Dsyr
            // on the diagonal block that starts at (startIndex, startIndex).
            BandVector bv = vector as BandVector;
            if (bv != null)
            {
                // Band vector. Call BLAS routine directly.
                Kernel.Level2.Dsyr(triangleMode, bv.endIndex - bv.startIndex, factor, bv.data, bv.offset, bv.stride,
                    data, offset + (1 + stride) * bv.startIndex, stride);

                return this;
            }

            // Other types of vector. Convert to general vector first.
            v1 = vector.ToGeneralVector();
            // Each pass updates the stored part of one column (Upper) or row (Lower) from the
            // diagonal onward, then shrinks both the target and v1 by one so the update stays
            // inside the stored triangle. Example: dimension 3 touches 3, 2, then 1 elements.
            if (triangleMode == MatrixTriangleMode.Upper)
            {
                GeneralVector col = new GeneralVector(rowCount, data, offset, stride);
                for (int i = 0; i < vector.Length; i++)
                {
                    col.Add(factor * vector[i], v1);
                    col.offset += (1 + stride);
                    col.length--;

                    v1.offset++;
                    v1.length--;
                }
            }
            else
            {
                GeneralVector row = new GeneralVector(rowCount, data, offset, 1);
                for (int i = 0; i < vector.Length; i++)
                {
                    row.Add(factor * vector[i], v1);
                    row.offset += (1 + stride);
                    row.length--;

                    v1.offset++;
                    v1.length--;
                }
            }

            return this;
        }

        /// <summary>
        /// Adds a symmetric outer product of two <see cref="Vector"/>s to this
        /// symmetric matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method adds the product
        /// <code>vector1 &#x2297; vector2 + vector2 &#x2297; vector1</code>
        /// to this symmetric matrix.
        /// </para>
        /// </remarks>
        public SymmetricMatrix AddSymmetricOuterProduct(double factor, Vector vector1, Vector vector2)
        {
            if (vector1 == null)
                ThrowException.ArgumentNull("vector1");
            if (vector2 == null)
                ThrowException.ArgumentNull("vector2");
            if (vector1.length != rowCount)
                throw new DimensionMismatchException(DimensionType.Length, "vector1", DimensionType.Row);
            if (vector2.length != rowCount)
                throw new DimensionMismatchException(DimensionType.Length, "vector2", DimensionType.Row);

            // Shortcut if factor is 0.
            if (factor == 0.0)
                return this;

            GeneralVector v1 = vector1 as GeneralVector;
            if (v1 == null)
                v1 = vector1.ToGeneralVector();
            GeneralVector v2 = vector2 as GeneralVector;
            if (v2 == null)
                v2 = vector2.ToGeneralVector();

            Kernel.Level2.Dsyr2(triangleMode, rowCount, factor,
                v1.data, v1.offset, v1.stride,
                v2.data, v2.offset, v2.stride,
                data, offset, stride);

            return this;
        }

        /// <summary>
        /// Adds a symmetric outer product of two <see cref="Matrix"/>es to this
        /// symmetric matrix.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method adds the product
        /// <code>matrix1 &#x2297; matrix2 + matrix2 &#x2297; matrix1</code>
        /// to this symmetric matrix.
        /// </para>
        /// </remarks>
        public SymmetricMatrix AddSymmetricOuterProduct(double factor, Matrix matrix1, Matrix matrix2)
        {
            if (matrix1 == null)
                ThrowException.ArgumentNull("matrix1");
            if (matrix2 == null)
                ThrowException.ArgumentNull("matrix2");
            if (matrix1.columnCount != matrix2.columnCount)
                throw new DimensionMismatchException(DimensionType.Column, "matrix1", DimensionType.Column, "matrix2");
            if (matrix1.rowCount != rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "matrix1", DimensionType.Row);
            if (matrix2.rowCount != rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "matrix2", DimensionType.Row);

            // Shortcut if factor is 0.
            if (factor == 0.0)
                return this;

            GeneralMatrix m1 = matrix1 as GeneralMatrix;
            if (m1 == null)
                m1 = matrix1.ToGeneralMatrix();
            GeneralMatrix m2 = matrix2 as GeneralMatrix;
            if (m2 == null)
                m2 = matrix2.ToGeneralMatrix();

            // Dsyr2k needs both operands in the same layout. Two row-major matrices are handled by
            // transposing the operation; a mixed pair is converted so both are column-major.
            TransposeOperation trans = TransposeOperation.None;
            if (m1.ElementOrder == MatrixElementOrder.RowMajor)
            {
                if (m2.ElementOrder == MatrixElementOrder.RowMajor)
                    trans = TransposeOperation.Transpose;
                else
                    m1 = m1.ToGeneralMatrix();
            }
            else if (m2.ElementOrder == MatrixElementOrder.RowMajor)
            {
                m2 = m2.ToGeneralMatrix();
            }

            Kernel.Level3.Dsyr2k(triangleMode, trans, rowCount, matrix1.columnCount,
                factor, m1.data, m1.offset, m1.stride,
                m2.data, m2.offset, m2.stride,
                1,
                data, offset, stride);

            return this;
        }

        /// <summary>
        /// Subtracts a matrix times its transpose from this symmetric matrix.
        /// </summary>
        /// <exception cref="DimensionMismatchException"/>
        public SymmetricMatrix SubtractOuterProduct(Matrix matrix)
        {
            return AddOuterProduct(-1.0, matrix);
        }

        /// <summary>
        /// Adds a matrix times its transpose to this symmetric matrix.
        /// </summary>
        /// <exception cref="DimensionMismatchException"/>
        public SymmetricMatrix AddOuterProduct(Matrix matrix)
        {
            return AddOuterProduct(1.0, matrix);
        }

        /// <summary>
        /// Adds the product of a factor and a <see cref="Matrix"/> times its transpose
        /// to this symmetric matrix.
        /// </summary>
        /// <exception cref="DimensionMismatchException"/>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public SymmetricMatrix AddOuterProduct(double factor, Matrix matrix)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            if (matrix.rowCount != rowCount)
                throw Matrix.RowMismatchException("matrix");

            // Shortcut if factor is 0.
            if (factor == 0.0)
                return this;

            GeneralMatrix m = matrix as GeneralMatrix;
            if (m == null)
                m = matrix.ToGeneralMatrix();
            // A row-major array read as column-major is the transpose, so Transpose here still
            // yields A·Aᵀ.
            TransposeOperation trans = (m.elementOrder == MatrixElementOrder.ColumnMajor)
                ? TransposeOperation.None : TransposeOperation.Transpose;

            Kernel.Level3.Dsyrk(triangleMode, trans, rowCount, m.columnCount, factor,
                m.data, m.offset, m.stride, 1.0, data, offset, stride);

            return this;
        }

        /// <summary>
        /// Multiplies the symmetric matrix by a vector on both sides.
        /// </summary>
        /// <returns>The result of the operation,
        /// <i>x<sup>T</sup>Ax</i>.</returns>
        public double MultiplySymmetric(Vector vector)
        {
            if (vector.Length != RowCount)
                throw new DimensionMismatchException(
                    DimensionType.Length, "vector", DimensionType.Row);

            // The product Ax is formed into a fresh vector with beta 0, then dotted with x to give
            // xᵀAx.
            GeneralVector result = new GeneralVector(vector.Length);

            AddProductToVector(
                1.0, vector, TransposeOperation.None, 0.0, result);

            return result.DotProduct(vector);
        }

        /// <summary>
        /// Multiplies a matrix by a scalar factor.
        /// </summary>
        public override Matrix Multiply(double factor)
        {
            // Scaling by one changes nothing, so the loop is skipped. Otherwise only the stored
            // triangle is scaled, column by column, and the matrix itself is modified and
            // returned.
            if (factor == 1.0)
                return this;

            // In Lower mode column i holds rows i to n-1, starting at the diagonal; in Upper mode
            // it holds rows 0 to i, starting at the top of the column.
            if (triangleMode == MatrixTriangleMode.Lower)
            {
                for (int i = 0; i < columnCount; i++)
                {
                    Kernel.Level1.Dscal(columnCount - i, factor,
                        data, offset + i * (stride + 1), 1);
                }
            }
            else  // Upper
            {
                for (int i = 0; i < columnCount; i++)
                {
                    Kernel.Level1.Dscal(i + 1, factor,
                        data, offset + i * stride, 1);
                }
            }
            return this;
        }

        /// <summary>
        /// Computes an operation derived from the multiplication of two matrices <i>A</i>
        /// and <i>B</i>, and stores the result in <i>A</i>.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The method <see cref="ComponentwiseMultiply"/> requires <paramref name="matrix"/>
        /// to be a symmetric matrix, and performs the Schur or Hadamard product of the two
        /// symmetric matrices.
        /// </para>
        /// </remarks>
        public override Matrix ComponentwiseMultiply(Matrix matrix)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");
            if (!matrix.IsSymmetrical)
                ThrowException.InvalidOperation(
                    "'matrix' must be a symmetrical matrix.");
            if (rowCount != matrix.rowCount)
                throw Matrix.RowMismatchException("matrix");
            if (columnCount != matrix.columnCount)
                throw Matrix.ColumnMismatchException("matrix");

            // Only j <= i is visited, since each SetValue also covers the mirror element.
            for (int i = 0; i < rowCount; i++)
                for(int j = 0; j <= i; j++)
                    SetValue(GetValue(i, j) * matrix.GetValue(i, j), i, j);
            return this;
        }

        /// <summary>
        /// Multiplies two matrices and returns the result in a new matrix.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <para>
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </para>
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <para>
        /// The dimensions of <paramref name="matrix"/> don't match
        /// the dimension of this matrix.
        /// </para>
        /// </exception>
        public override Matrix Multiply(
            MatrixOperationSide side,
            TransposeOperation transposeA,
            TransposeOperation transposeB,
            Matrix matrix)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");

            // Products with triangular matrices are handed to the triangular type with side and
            // transposes swapped, since it has its own multiply routine.
            TriangularMatrix tmatrix = matrix as TriangularMatrix;
            if (tmatrix != null)
            {
                side = (side == MatrixOperationSide.Left)
                    ? MatrixOperationSide.Right : MatrixOperationSide.Left;
                return matrix.Multiply(side, transposeB, transposeA, this);
            }

            int m, n;
            MatrixElementOrder resultOrder = (transposeB == TransposeOperation.None
                || transposeB == TransposeOperation.Conjugate) ?
                MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor;
            if (side == MatrixOperationSide.Right)
            {
                m = rowCount;
                if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                {
                    if (columnCount != matrix.rowCount)
                        throw new DimensionMismatchException(DimensionType.Row,
                            "matrix", DimensionType.Column);
                    n = matrix.columnCount;
                }
                else
                {
                    if (columnCount != matrix.columnCount)
                        throw Matrix.ColumnMismatchException("matrix");
                    n = matrix.rowCount;
                }
            }
            else
            {
                n = rowCount;
                if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                {
                    if (matrix.columnCount != rowCount)
                        throw new DimensionMismatchException(DimensionType.Column,
                            "matrix", DimensionType.Row);
                    m = matrix.rowCount;
                }
                else
                {
                    if (matrix.rowCount != rowCount)
                        throw Matrix.RowMismatchException("matrix");
                    m = matrix.columnCount;
                }
            }

            GeneralMatrix m2 = matrix as GeneralMatrix;
            if (m2 != null)
            {
                // A row-major operand read as column-major is its transpose, so the transpose flag
                // flips and the result's layout flips with it.
                if (m2.elementOrder == MatrixElementOrder.RowMajor)
                {
                    if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                        transposeB = TransposeOperation.Transpose;
                    else
                        transposeB = TransposeOperation.None;
                    resultOrder = resultOrder == MatrixElementOrder.ColumnMajor
                        ? MatrixElementOrder.RowMajor : MatrixElementOrder.ColumnMajor;
                }
            }
            else
            {
                if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                    m2 = matrix.ToGeneralMatrix();
                else
                {
                    m2 = matrix.Transpose().ToGeneralMatrix();
                    transposeB = TransposeOperation.None;
                }
            }

            // Create the result matrix.
            GeneralMatrix result = new GeneralMatrix(
                m, n, resultOrder
                );

            // Dsymm works column-major; with a column-major operand the side is swapped and the
            // result is filled in the chosen order, while a row-major operand keeps the side with
            // m and n swapped.
            if (m2.elementOrder == MatrixElementOrder.ColumnMajor)
            {
                // Get the opposite side so that column-major order will be kept.
                side = (side == MatrixOperationSide.Left) ?
                    MatrixOperationSide.Right : MatrixOperationSide.Left;
                Kernel.Level3.Dsymm(side, triangleMode, m, n,
                    1.0, data, offset, stride, m2.data, m2.offset, m2.stride, 0.0,
                    result.data, result.offset, result.stride);
            }
            else
            {
                Kernel.Level3.Dsymm(side, triangleMode, n, m,
                    1.0, data, offset, stride, m2.data, m2.offset, m2.stride, 0.0,
                    result.data, result.offset, result.stride);
            }

            return result;
        }

        public override GeneralVector AddProductToVector(
            double alpha, Vector vector, TransposeOperation trans,
            double beta, GeneralVector resultVector)
        {
            ValidateAddProductToVector(vector, trans, resultVector);

            GeneralVector vector2 = vector as GeneralVector;
            if (vector2 == null)
                vector2 = vector.ToGeneralVector();

            Kernel.Level2.Dsymv(triangleMode, rowCount, alpha,
                data, offset, stride,
                vector2.data, vector2.offset, vector2.stride, beta,
                resultVector.data, resultVector.offset, resultVector.stride);
            return resultVector;
        }

        /// <summary>
        /// A symmetric matrix equals its transpose, so a shallow copy shares the same storage.
        /// </summary>
        public override Matrix Transpose()
        {
            return ShallowCopy();
        }

        /// <summary>
        /// Solves a system of linear equations.
        /// </summary>
        public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");

            // Cholesky is tried first; if the matrix is not positive definite, the exception
            // switches to an LU factorization of a general copy. The same pattern is used for the
            // determinant, inverse, singularity and condition estimate below.
            CholeskyDecomposition cholesky = new CholeskyDecomposition(this, false);

            LUDecomposition lu;
            try
            {
                return cholesky.Solve(rightHandSide, overwrite);
            }
            catch (MatrixNotPositiveDefiniteException)
            {
                lu = new LUDecomposition(this.ToGeneralMatrix());
                return lu.Solve(rightHandSide, overwrite);
            }
        }

        /// <summary>
        /// Solves a system of linear equations.
        /// </summary>
        public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");

            CholeskyDecomposition cholesky = new CholeskyDecomposition(this, false);

            LUDecomposition lu;
            try
            {
                return cholesky.Solve(rightHandSide, overwrite);
            }
            catch (MatrixNotPositiveDefiniteException)
            {
                lu = new LUDecomposition(this.ToGeneralMatrix());
                return lu.Solve(rightHandSide, overwrite);
            }
        }

        /// <summary>
        /// Solves a system of linear equations.
        /// </summary>
        public override GeneralMatrix SolveTranspose(GeneralMatrix rightHandSide, bool overwrite)
        {
            // Since symmetric matrices are self-transpose, we can simply call
            // the regular Solve method.
            return Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves a system of linear equations.
        /// </summary>
        public override GeneralVector SolveTranspose(GeneralVector rightHandSide, bool overwrite)
        {
            // Since symmetric matrices are self-transpose, we can simply call
            // the regular Solve method.
            return Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Returns the determinant of the matrix.
        /// </summary>
        public override double GetDeterminant()
        {
            CholeskyDecomposition cholesky = new CholeskyDecomposition(this, false);

            LUDecomposition lu;
            try
            {
                return cholesky.GetDeterminant();
            }
            catch (MatrixNotPositiveDefiniteException)
            {
                lu = new LUDecomposition(this.ToGeneralMatrix());
                return lu.GetDeterminant();
            }
        }

        /// <summary>
        /// Returns the inverse of this matrix.
        /// </summary>
        /// <exception cref="MatrixSingularException">
        /// The method could not be completed because the matrix is singular.
        /// </exception>
        public override Matrix GetInverse()
        {
            CholeskyDecomposition cholesky = new CholeskyDecomposition(this, false);

            LUDecomposition lu;
            GeneralMatrix m;
            try
            {
                return cholesky.GetInverse();
            }
            catch (MatrixNotPositiveDefiniteException)
            {
                lu = new LUDecomposition(this);
                m = (GeneralMatrix)lu.GetInverse();

                // The LU inverse is a full general matrix; its array is wrapped as symmetric using
                // the lower triangle and shared, not copied.
                return new SymmetricMatrix(m.rowCount, m.data, MatrixTriangleMode.Lower);
            }
        }

        /// <summary>
        /// Indicates whether this matrix is singular. A matrix is singular to working
        /// precision if it is exactly singular or if an estimate of its determinant is
        /// smaller than the machine precision.
        /// </summary>
        public override bool IsSingular()
        {
            CholeskyDecomposition cholesky = new CholeskyDecomposition(this, false);

            LUDecomposition lu;
            try
            {
                return cholesky.IsSingular();
            }
            catch (MatrixNotPositiveDefiniteException)
            {
                lu = new LUDecomposition(this.ToGeneralMatrix());
                return lu.IsSingular();
            }
        }

        /// <summary>
        /// Returns an estimate of the condition of this matrix, which is the value
        /// of the matrix norm times an estimate of the norm of the inverse of the matrix.
        /// </summary>
        public override double EstimateConditionNumber()
        {
            CholeskyDecomposition cholesky = new CholeskyDecomposition(this, false);

            LUDecomposition lu;
            try
            {
                return cholesky.EstimateConditionNumber();
            }
            catch (MatrixNotPositiveDefiniteException)
            {
                lu = new LUDecomposition(this.ToGeneralMatrix());
                return lu.EstimateConditionNumber();
            }
        }

        /// <summary>
        /// Computes the eigenvalues of this matrix
        /// </summary>
        public GeneralVector GetEigenvalues()
        {
            SymmetricEigenvalueDecomposition eig = new SymmetricEigenvalueDecomposition(this);
            return eig.Eigenvalues;
        }

        #endregion

        // Explicit IDoubleStorage implementation

        double[] IDoubleStorage.StorageArray
        {
            get { return data; }
        }

        int IDoubleStorage.StorageOffset
        {
            get { return offset; }
        }

        int IDoubleStorage.StorageIncrement
        {
            get { return stride; }
        }

        /// <summary>
        /// Gets object data from which the object can be reconstituted.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                ThrowException.ArgumentNull("info");

            base.GetObjectData(info, context);

            // GetComponents gives the array that the deserializing constructor reads back with
            // stride equal to the dimension and offset zero.
            double[] componentArray = GetComponents();

            info.AddValue("uplo", (int)triangleMode);
            info.AddValue("data", componentArray, componentArray.GetType());
        }

        private class SymmetricMatrixProxy
        {
            private SymmetricMatrix matrix;

            public SymmetricMatrixProxy(SymmetricMatrix matrix)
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

            public MatrixTriangleMode TriangleMode
            {
                get { return matrix.TriangleMode; }
            }
        }
    }
}
