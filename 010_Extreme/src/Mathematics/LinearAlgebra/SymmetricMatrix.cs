#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Security;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra.Implementation;
#endregion

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// A representation of a symmetrical matrix.
    /// </summary>
    /// <remarks>For a symmetrical matrix, A(i, j) == A(j, i) for all entries.</remarks>
    [Serializable()]
    [DebuggerTypeProxy(typeof(SymmetricMatrix.DebugView))]
    public sealed class SymmetricMatrix : Matrix, IDoubleStorage, IPermutable, ISerializable
    {
        /// <summary>
        /// Elements live in column-major order: (r, c) sits at Offset + r + c * LeadingDimension.
        /// Only the triangle named by triangleMode is ever read or written, so the other triangle
        /// may hold anything.
        /// </summary>
        private Array2D<double> storage;
        /// <summary>
        /// Upper keeps the entries with row &lt;= column and Lower keeps those with row &gt;=
        /// column. Every accessor below maps (r, c) and (c, r) to the same stored slot.
        /// </summary>
        internal MatrixTriangle triangleMode;

        #region Constructors and factory methods

        /// <summary>
        /// Initializes a new instance of the <see cref="SymmetricMatrix"/> class.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        [Obsolete("Use the corresponding Matrix.CreateSymmetric() method instead.")]
        public SymmetricMatrix(int dimension)
            : base(dimension, dimension)
        {
            // The leading dimension equals the dimension, so a 4 x 4 matrix takes 16 doubles even
            // though only 10 of them are used.
            this.storage = new Array2D<double>(dimension, dimension);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="SymmetricMatrix"/> class.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="values">The values.</param>
        /// <param name="triangleMode">Which triangle of the matrix is defined by <paramref name="values"/></param>
        [Obsolete("Use the corresponding Matrix.CreateSymmetric() method instead.")]
        public SymmetricMatrix(int dimension, double[] values, MatrixTriangle triangleMode)
            : this(dimension, values, triangleMode, true)
        { }


        /// <summary>
        /// Initializes a new instance of the <see cref="SymmetricMatrix"/> class.
        /// </summary>
        /// <param name="dimension">The dimension.</param>
        /// <param name="values">The values.</param>
        /// <param name="triangleMode">Which triangle of the matrix is defined by <paramref name="values"/></param>
        /// <param name="reuseComponentArray">if set to <c>true</c>, <paramref name="values"/> is
        /// used as the internal storage array.</param>
        [Obsolete("Use the corresponding Matrix.CreateSymmetric() method instead.")]
        public SymmetricMatrix(int dimension, double[] values, MatrixTriangle triangleMode,
            bool reuseComponentArray)
            : base(dimension, dimension)
        {
            // The values are read from offset 0 with a leading dimension of RowCount, so the array
            // must hold at least RowCount * RowCount elements.
            this.storage = new Array2D<double>(values, 0, RowCount);
            this.triangleMode = triangleMode;
            // Without a copy, the matrix shares the caller's array, and later writes through
            // either one show up in the other.
            if (!reuseComponentArray)
                CloneData();
        }


        /// <summary>
        /// Special fast constructor used internally.
        /// </summary>
        internal SymmetricMatrix(int dimension, double[] values, MatrixTriangle triangleMode,
            int startIndex, int leadingDimension, bool reuseComponentArray)
            : base(dimension, dimension)
        {
            // This shares the given array as a view over a larger matrix. startIndex points at
            // element (0, 0) and leadingDimension is the stride between columns.
            this.storage = new Array2D<double>(values, startIndex, leadingDimension);
            this.triangleMode = triangleMode;

            if (!reuseComponentArray)
                CloneData();
        }
        #endregion
        #region Static methods
        /// <summary>
        /// Extracts a square submatrix as a symmetric matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="triangleMode">Triangle to use.</param>
        /// <param name="reuseComponentArray">if set to <c>true</c>, reuse the underlying storage array.</param>
        /// <returns>
        /// A symmetric matrix.
        /// </returns>
        public static SymmetricMatrix Extract(DenseMatrix matrix, MatrixTriangle triangleMode,
            bool reuseComponentArray)
        {
            return Extract(matrix, matrix.RowCount, 0, 0, triangleMode, reuseComponentArray);
        }


        /// <summary>
        /// Extracts a square submatrix as a symmetric matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="dimension">The dimension.</param>
        /// <param name="startRow">The index of the start row.</param>
        /// <param name="startColumn">The index of the start column.</param>
        /// <param name="triangleMode">Triangle to use.</param>
        /// <param name="reuseComponentArray">if set to <c>true</c>, <paramref name="matrix"/> is
        /// used as the internal storage array.</param>
        /// <returns>
        /// A symmetric matrix.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="dimension"/> is negative.-or-
        /// <paramref name="startRow"/> is negative or greater than or equal to <see cref="Matrix.RowCount"/>- or -
        /// <paramref name="startColumn"/> is negative or greater than or equal to <see cref="Matrix.ColumnCount"/>.
        /// 
        /// </exception>
        /// <exception cref="ArgumentException"><paramref name="startRow"/> <paramref name="dimension"/> is greater than <see cref="Matrix.RowCount"/>.-or-
        /// <paramref name="startColumn"/> + <paramref name="dimension"/> is greater than <see cref="Matrix.ColumnCount"/>.</exception>
        public static SymmetricMatrix Extract(DenseMatrix matrix, int dimension,
            int startRow, int startColumn, MatrixTriangle triangleMode, bool reuseComponentArray)
        {
            // All of these checks run before any storage is touched, so an invalid request leaves
            // the source matrix untouched.
            if (matrix == null)
                throw new ArgumentNullException("matrix");

            if (dimension < 0)
                throw new ArgumentOutOfRangeException("dimension");

            if (startRow < 0 || startRow >= matrix.RowCount)
                throw new ArgumentOutOfRangeException("startRow");
            if (startColumn < 0 || startColumn >= matrix.ColumnCount)
                throw new ArgumentOutOfRangeException("startColumn");
            // For example, startRow 3 with dimension 2 needs at least 5 rows. A dimension of 0
            // passes as long as the start indexes themselves are in range.
            if (startRow + dimension > matrix.RowCount)
                throw new ArgumentException(Properties.Resources.DimensionMismatchNotEnoughRows);
            if (startColumn + dimension > matrix.ColumnCount)
                throw new ArgumentException(Properties.Resources.DimensionMismatchNotEnoughColumns);
            SymmetricMatrix retval;
            // The result is a view into the dense matrix's own array, so its offset has to be
            // computed in that matrix's storage order.
            if (matrix.ElementOrder == MatrixElementOrder.ColumnMajor)
            {
                // In column-major order, element (startRow, startColumn) lies at offset + startRow
                // + increment * startColumn. With an increment of 10 and a start of (2, 3), that
                // is 32 past the offset.
                retval = new SymmetricMatrix(dimension, matrix.StorageArray, triangleMode,
                    matrix.StorageOffset + startRow + matrix.StorageIncrement * startColumn,
                    matrix.StorageIncrement, true);
            }
            else
            {
                // Switch triangleMode
                triangleMode = (triangleMode == MatrixTriangle.Upper) ? MatrixTriangle.Lower : MatrixTriangle.Upper;
                // Row-major storage is the column-major storage of the transpose. The block is
                // read transposed, so the upper triangle of the source becomes the lower triangle
                // of the view, which is why the mode was switched just above.
                retval = new SymmetricMatrix(dimension, matrix.StorageArray, triangleMode,
                    matrix.StorageOffset + startRow * matrix.StorageIncrement + startColumn,
                    matrix.StorageIncrement, true);
            }
            // The copy is made only after the view is built, so the offsets above always refer to
            // the source array.
            if (!reuseComponentArray)
                retval.CloneData();
            return retval;
        }


        /// <summary>
        /// Extracts a square submatrix as a generic symmetric matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="dimension">The dimension.</param>
        /// <param name="startRow">The index of the start row.</param>
        /// <param name="startColumn">The index of the start column.</param>
        /// <param name="triangleMode">Triangle to use.</param>
        /// <returns>A symmetric matrix.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="dimension"/> is negative.-or-
        /// <paramref name="startRow"/> is negative or greater than or equal to <see cref="Matrix.RowCount"/>- or -
        /// <paramref name="startColumn"/> is negative or greater than or equal to <see cref="Matrix.ColumnCount"/>.</exception>
        /// <exception cref="ArgumentException"><paramref name="startRow"/> <paramref name="dimension"/> is greater than <see cref="Matrix.RowCount"/>.-or-
        /// <paramref name="startColumn"/> + <paramref name="dimension"/> is greater than <see cref="Matrix.ColumnCount"/>.</exception>
        public static SymmetricMatrix Extract(Matrix matrix, int dimension,
            int startRow, int startColumn, MatrixTriangle triangleMode)
        {
            if (matrix == null)
                throw new ArgumentNullException("matrix");

            if (dimension < 0)
                throw new ArgumentOutOfRangeException("dimension");

            if (startRow < 0 || startRow >= matrix.RowCount)
                throw new ArgumentOutOfRangeException("startRow");

            if (startColumn < 0 || startColumn >= matrix.ColumnCount)
                throw new ArgumentOutOfRangeException("startColumn");

            if (startRow + dimension > matrix.RowCount)
                throw new ArgumentException(Properties.Resources.DimensionMismatchNotEnoughRows);

            if (startColumn + dimension > matrix.ColumnCount)
                throw new ArgumentException(Properties.Resources.DimensionMismatchNotEnoughColumns);

            // This path copies elements instead of sharing storage, so it works for any Matrix
            // type and the result never aliases the source.
            SymmetricMatrix retval = CreateSymmetric(dimension);
            // The new matrix is created with its default triangle mode. The views requested below
            // map onto whichever triangle that is, through GetColumn.
            if (triangleMode == MatrixTriangle.Upper)
            {
                for (int i = 0; i < dimension; i++)
                {
                    // Row startRow + i, from the diagonal to the right edge, holds the
                    // upper-triangle part of that row. Column i of the result, from the diagonal
                    // down, is the same data by symmetry.
                    matrix.GetRow(startRow + i, startColumn + i, startColumn + dimension - 1)
                    .CopyTo(retval.GetColumn(i, i, dimension - 1));
                }
            }
            else
            {
                // MatrixTriangle.Lower
                for (int i = 0; i < dimension; i++)
                {
                    // Column startColumn + i, from the diagonal down, holds the lower-triangle
                    // part and is copied straight into column i of the result.
                    matrix.GetColumn(startColumn + i, startRow + i, startRow + dimension - 1)
                    .CopyTo(retval.GetColumn(i, i, dimension - 1));
                }
            }
            return retval;
        }

        /// <summary>
        /// Creates a symmetric matrix from an (M x M) matrix formed from M columns of N rows.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        public static SymmetricMatrix FromOuterProduct(Matrix matrix)
        {
            // Left means the transpose is applied on the left, giving (matrix^T)(matrix). A 5 x 3
            // input yields a 3 x 3 result summed over 5 terms.
            return FromOuterProduct(matrix, MatrixOperationSide.Left);
        }

        /// <summary>
        /// Creates a symmetric matrix from an (M x M) matrix formed from M columns of N rows.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="side">The side on which the transpose of the matrix is multiplied.</param>
        public static SymmetricMatrix FromOuterProduct(Matrix matrix, MatrixOperationSide side)
        {
            if (matrix == null)
                throw new ArgumentNullException("matrix");

            SymmetricMatrix retval;
            // With Left the result is ColumnCount square, with Right it is RowCount square.
            // sumDimension is the length of the inner products that get summed.
            int resultDimension = side == MatrixOperationSide.Left ? matrix.ColumnCount : matrix.RowCount;
            int sumDimension = side == MatrixOperationSide.Left ? matrix.RowCount : matrix.ColumnCount;
            retval = CreateSymmetric(resultDimension);
            DenseMatrix denseMatrix = matrix as DenseMatrix;
            // Dense input goes to a single rank-k update on its storage. Any other type falls back
            // to explicit dot products.
            if (denseMatrix != null)
            {
                // Make sure we deal with a row-major matrix.
                if (denseMatrix.elementOrder == MatrixElementOrder.RowMajor)
                {
                    // A row-major array is the column-major storage of the transpose, so A^T A on
                    // that array is A A^T of the matrix as stored. Swapping the side makes the
                    // kernel compute the requested product.
                    side =
                        (side == MatrixOperationSide.Left)
                        ? MatrixOperationSide.Right
                        : MatrixOperationSide.Left;
                }
                if (side == MatrixOperationSide.Left)
                {
                    // Alpha is 1 and beta is 0, so the result is overwritten rather than
                    // accumulated. Only retval's stored triangle is filled.
                    CoreImplementations.LinearAlgebra.SymmetricRankUpdate(
                        retval.triangleMode,
                        TransposeOperation.Transpose,
                        resultDimension,
                        sumDimension,
                        1,
                        denseMatrix.Storage,
                        0,
                        retval.Storage);
                }
                else
                {
                    CoreImplementations.LinearAlgebra.SymmetricRankUpdate(
                        retval.triangleMode,
                        TransposeOperation.None,
                        resultDimension,
                        sumDimension,
                        1,
                        denseMatrix.Storage,
                        0,
                        retval.Storage);
                }
            }
            else
            {
                int i = 0;
                if (side == MatrixOperationSide.Left)
                {
                    foreach (Vector column in matrix.Columns)
                    {
                        // The diagonal entry is the column's squared norm, which is its dot
                        // product with itself.
                        retval[i, i] = column.NormSquared();
                        // Only j > i is computed. The indexer stores (i, j) and (j, i) in the same
                        // slot, so the mirror entry needs no separate write.
                        for (int j = (i + 1); j < resultDimension; j++)
                        {
                            retval[i, j] =
                                column.DotProduct(matrix.GetColumn(j));
                        }
                        i++;
                    }
                }
                else
                {
                    foreach (Vector row in matrix.Rows)
                    {
                        retval[i, i] = row.NormSquared();
                        for (int j = (i + 1); j < resultDimension; j++)
                        {
                            retval[i, j] =
                                row.DotProduct(matrix.GetRow(j));
                        }
                        i++;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Creates a symmetric matrix from a matrix formed from M columns of N rows and an inner matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="middleMatrix">The middle matrix.</param>
        /// <param name="side">The side on which the transpose of the matrix is multiplied.</param>
        public static SymmetricMatrix FromOuterProduct(Matrix matrix, Matrix middleMatrix,
            MatrixOperationSide side)
        {
            if (matrix == null)
                throw new ArgumentNullException("matrix");

            // The result size and the summed dimension follow the same rule as the overload
            // without a middle matrix.
            int resultDimension = side == MatrixOperationSide.Left ? matrix.ColumnCount : matrix.RowCount;
            int sumDimension = side == MatrixOperationSide.Left ? matrix.RowCount : matrix.ColumnCount;
            SymmetricMatrix retval = CreateSymmetric(resultDimension);
            DenseMatrix denseMatrix = matrix as DenseMatrix;
            if (denseMatrix != null && middleMatrix == null)
            {
                // Make sure we deal with a row-major matrix.
                if (denseMatrix.elementOrder == MatrixElementOrder.RowMajor)
                {
                    side =
                        (side == MatrixOperationSide.Left)
                        ? MatrixOperationSide.Right
                        : MatrixOperationSide.Left;
                }
                if (side == MatrixOperationSide.Left)
                {
                    CoreImplementations.LinearAlgebra.SymmetricRankUpdate(
                        retval.triangleMode,
                        TransposeOperation.Transpose,
                        resultDimension,
                        sumDimension,
                        1,
                        denseMatrix.Storage,
                        0,
                        retval.Storage);
                }
                else
                {
                    CoreImplementations.LinearAlgebra.SymmetricRankUpdate(
                        retval.triangleMode,
                        TransposeOperation.None,
                        resultDimension,
                        sumDimension,
                        1,
                        denseMatrix.Storage,
                        0,
                        retval.Storage);
                }
            }
            else
            {
                int i = 0;
                DenseVector a = Vector.Create(sumDimension);
                DenseVector resultVector = Vector.Create(resultDimension);
                if (side == MatrixOperationSide.Left)
                {
                    foreach (Vector column in matrix.Columns)
                    {
                        middleMatrix.AddProductToVector(1, column, TransposeOperation.None, 0,
                            a);
                        matrix.AddProductToVector(1, a, TransposeOperation.Transpose,
                            0, resultVector);
                        for (int k = i; k < resultDimension; k++)
                            retval[i, k] = resultVector[k];

                        i++;
                    }
                }
                else
                {
                    foreach (Vector row in matrix.Rows)
                    {
                        middleMatrix.AddProductToVector(1, row, TransposeOperation.None, 0,
                            a);
                        matrix.AddProductToVector(1, a, TransposeOperation.None,
                            0, resultVector);

                        for (int k = i; k < resultDimension; k++)
                            retval[i, k] = resultVector[k];

                        i++;
                    }
                }
            }
            return retval;
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets a <see cref="MatrixTriangle"/> enum member that specifies which
        /// triangle of the matrix that is contained in the <see cref="Matrix.ToArray"/> array.
        /// </summary>
        /// <value>The triangle in which the actual matrix elements are stored.</value>
        public MatrixTriangle TriangleMode
        {
            // This tells callers which triangle of the raw storage array holds meaningful values.
            get
            {
                return this.triangleMode;
            }
        }


        /// <summary>
        /// Gets the element order of the matrix.
        /// </summary>
        /// <value></value>
        public override MatrixElementOrder ElementOrder
        {
            // Storage is always column-major. Row-major sources are handled by switching the
            // triangle mode rather than the element order.
            get { return MatrixElementOrder.ColumnMajor; }
        }

        /// <summary>
        /// Determines if the matrix element at the given location is writable.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public override bool IsElementWritable(int row, int column)
        {
            // Every position is writable, because a write to (r, c) also changes (c, r) through
            // the shared slot.
            return true;
        }

        #endregion
        #region IMatrix implementation
        #region Matrix properties

        /// <summary>
        /// Gets a value indicating whether this matrix is symmetrical.
        /// </summary>
        /// <value></value>
        public override bool IsSymmetrical
        {
            get { return true; }
        }


        /// <summary>
        /// Gets a value indicating whether this matrix is sparse.
        /// </summary>
        /// <value><c>true</c> if this matrix is sparse; otherwise, <c>false</c>.</value>
        public override bool IsSparse
        {
            get { return false; }
        }

        #endregion
        #region Indexers and accessors

        /// <inheritdoc/>

        public override double GetValue(int row, int column)
        {
            // Both branches map (row, column) to the stored triangle. Upper reads storage[min,
            // max] and Lower reads storage[max, min].
            if (row > column)
            {
                if (this.triangleMode == MatrixTriangle.Upper)
                    return this.storage[column, row];
                return this.storage[row, column];
            }

            if (this.triangleMode == MatrixTriangle.Upper)
                return this.storage[row, column];
            return this.storage[column, row];
        }

        /// <inheritdoc/>

        public override void SetValue(double value, int row, int column)
        {
            // A write to (r, c) lands in the single stored slot, so (c, r) changes along with it.
            // No write ever touches the unstored triangle.
            if (this.triangleMode == MatrixTriangle.Upper)
            {
                if (row < column)
                {
                    this.storage[row, column] = value;
                    return;
                }
                this.storage[column, row] = value;
                return;
            }

            if (row < column)
            {
                this.storage[column, row] = value;
                return;
            }
            this.storage[row, column] = value;
        }
        #endregion

        #endregion

        #region Bit pushing

        /// <inheritdoc/>
        public override Matrix PermuteRowsAndColumns(Permutation permutation)
        {
            // Rows and columns are permuted together, which keeps the matrix symmetric. The change
            // happens in place and this same instance is returned.
            permutation.Apply((IPermutable)this);
            return this;
        }

        /// <summary>
        /// Swaps two rows and columns.
        /// </summary>
        /// <param name="index1">The index of the first row.</param>
        /// <param name="index2">The index of the second row.</param>
        public void SwapRowsAndColumns(int index1, int index2)
        {
            // Both indexes are checked against RowCount before any element moves, so a bad index
            // throws while the matrix is still unchanged.
            if (index1 < 0 || index1 >= RowCount)
                throw new ArgumentOutOfRangeException("index1");
            if (index2 < 0 || index2 >= RowCount)
                throw new ArgumentOutOfRangeException("index2");
            if (index1 == index2)
                return;
            // Make sure first index is the lower one.
            if (index2 < index1)
            {
                // The segment counts below assume index1 < index2.
                int temp = index1;
                index1 = index2;
                index2 = temp;
            }
            // Do the pivot entry first.
            int i1 = storage.GetIndex(index1, index1);
            int i2 = storage.GetIndex(index2, index2);
            // The two diagonal entries are simply exchanged. They are the only elements that map
            // to themselves under the swap.
            double cd = storage.Values[i1];
            storage.Values[i1] = storage.Values[i2];
            storage.Values[i2] = cd;

            // The stored element (index1, index2) stays where it is, because its mirror is itself
            // under this swap.
            if (TriangleMode == MatrixTriangle.Upper)
            {
                // Elements above the swap point
                CoreImplementations.LinearAlgebra.Swap(index1, storage.Column(index1), storage.Column(index2));

                // Elements between the rows and columns.
                CoreImplementations.LinearAlgebra.Swap((index2 - index1 - 1),
                    storage.RowFrom(index1, index1 + 1), storage.ColumnFrom(index1 + 1, index2));

                // Elements after the rows and columns.
                CoreImplementations.LinearAlgebra.Swap((ColumnCount - (index2 + 1)),
                    storage.RowFrom(index1, index2 + 1),
                    storage.RowFrom(index2, index2 + 1));

            }
            else
            {
                // Elements above the swap point
                CoreImplementations.LinearAlgebra.Swap(index1, storage.Row(index1), storage.Row(index2));

                // Elements between the rows and columns
                CoreImplementations.LinearAlgebra.Swap((index2 - index1 - 1), storage.ColumnFrom(index1 + 1, index1),
                    storage.RowFrom(index2, index1 + 1));

                // Elements after the rows and columns.
                CoreImplementations.LinearAlgebra.Swap((ColumnCount - (index2 + 1)), storage.ColumnFrom(index2 + 1, index1),
                    storage.ColumnFrom(index2 + 1, index2));
            }
        }

        /// <summary>
        /// Returns a reference to a rectangular submatrix.
        /// </summary>
        /// <value></value>
        public override Matrix GetSubmatrix(int startRow, int endRow,
            int rowStride, int startColumn, int endColumn, int columnStride,
            TransposeOperation transposeOperation)
        {
            // Only a contiguous, square block on the diagonal is itself symmetric. Any other
            // request goes to the general implementation.
            if ((startRow != startColumn) || (endRow != endColumn)
                || rowStride != 1 || columnStride != 1 || (startRow > endRow))
            {
                return base.GetSubmatrix(
                    startRow, endRow,
                    rowStride,
                    startColumn, endColumn,
                    columnStride,
                    transposeOperation);
            }
            // Range checks
            if (startRow < 0 || startRow >= RowCount)
                throw new ArgumentOutOfRangeException("startRow");
            // Both ends are checked because the view's length of 1 + endRow - startRow relies on
            // them.
            if (endRow < 0 || endRow >= RowCount)
                throw new ArgumentOutOfRangeException("endRow");

            // The offset of diagonal element (s, s) is s * (1 + ld). With s = 2 and ld = 5, that
            // is 12 past the offset. The result is a view that shares this matrix's storage.
            return new SymmetricMatrix(
                1 + endRow - startRow,
                storage.Values,
                triangleMode,
                storage.Offset + startRow * (1 + storage.LeadingDimension), storage.LeadingDimension,
                true);
        }

        /// <summary>
        /// Returns a view of a row.
        /// </summary>
        public override Vector GetRow(int row, int startColumn, int endColumn, int columnStride, Intent intent)
        {
            // The fast path returns a single strided view only when the requested span lies on one
            // side of the diagonal or touches it at an end. Spans that cross the diagonal would
            // need both triangles and go to the general implementation.
            if (columnStride != 1 ||
                (row >= startColumn) ^ (row >= endColumn) && (row != startColumn) && (row != endColumn))
                return base.GetRow(row, startColumn, endColumn, columnStride, intent);
            // Range checks
            if (row < 0 || row >= this.RowCount)
                throw new ArgumentOutOfRangeException("row");
            if (startColumn < 0 || startColumn >= ColumnCount)
                throw new ArgumentOutOfRangeException("startColumn");
            if (endColumn < 0 || endColumn >= ColumnCount)
                throw new ArgumentOutOfRangeException("endColumn");
            // The view's length is inclusive of both ends. Columns 2 through 5 give a length of 4.
            int vectorLength = endColumn + 1 - startColumn;
            // The side of the diagonal decides whether the row is stored contiguously (stride 1)
            // or across columns (stride of the leading dimension). In a column-major layout, a row
            // of the stored triangle steps by the leading dimension.
            if (row > startColumn)
            {
                if (triangleMode == MatrixTriangle.Upper)
                    return new DenseVector(vectorLength,
                        storage.Values, storage.Offset + row * storage.LeadingDimension + startColumn, 1);

                return new DenseVector(vectorLength,
                    storage.Values, storage.Offset + startColumn * storage.LeadingDimension + row, storage.LeadingDimension);
            }

            if (triangleMode == MatrixTriangle.Lower)
                return new DenseVector(vectorLength,
                     storage.Values, storage.Offset + row * storage.LeadingDimension + startColumn, 1);

            return new DenseVector(vectorLength,
                storage.Values, storage.Offset + startColumn * storage.LeadingDimension + row, storage.LeadingDimension);
        }


        /// <summary>
        /// Returns a view of a column.
        /// </summary>
        public override Vector GetColumn(int column, int startRow, int endRow, int rowStride, Intent intent)
        {
            if (rowStride != 1 ||
                (column >= startRow) ^ (column >= endRow) && (column != startRow) && (column != endRow))
                return base.GetColumn(column, startRow, endRow, rowStride, intent);
            // Range checks
            if (column < 0 || column >= ColumnCount)
                throw new ArgumentOutOfRangeException("column");

            if (startRow < 0 || startRow >= RowCount)
                throw new ArgumentOutOfRangeException("startRow");

            if (endRow < 0 || endRow >= RowCount)
                throw new ArgumentOutOfRangeException("endRow");

            // Columns mirror the rows above. The stored part of a column is contiguous, and the
            // mirrored part is read as a stored row with a stride of the leading dimension.
            int vectorLength = endRow + 1 - startRow;
            if (column > startRow)
            {
                if (triangleMode == MatrixTriangle.Upper)
                    return new DenseVector(vectorLength, storage.Values,
                        storage.Offset + column * storage.LeadingDimension + startRow, 1);

                return new DenseVector(vectorLength, storage.Values,
                    storage.Offset + startRow * storage.LeadingDimension + column, storage.LeadingDimension);
            }

            if (triangleMode == MatrixTriangle.Lower)
                return new DenseVector(vectorLength, storage.Values,
                    storage.Offset + column * storage.LeadingDimension + startRow, 1);

            return new DenseVector(vectorLength, storage.Values,
                storage.Offset + startRow * storage.LeadingDimension + column, storage.LeadingDimension);
        }

        /// <inheritdoc/>
        public override Vector GetDiagonal(int index, Intent intent)
        {
            // Range checks
            if (index <= -RowCount)
                throw new ArgumentOutOfRangeException("index");

            // Diagonal k and diagonal -k are equal for a symmetric matrix. Either sign is accepted
            // and then folded onto the stored triangle.
            if (index >= ColumnCount)
                throw new ArgumentOutOfRangeException("index");

            // Take absolute value
            index = Math.Abs(index);

            // Make index negative if the triangle is in the lower triangle
            if (triangleMode == MatrixTriangle.Lower)
                index = -index;

            DenseVector retval;
            // A positive index k starts at element (0, k), which is k * ld. With n = 4, ld = 4 and
            // k = 1, the start is 4, the stride is 5, and the length is 3.
            if (index > 0)
            {
                retval = Vector.Create(Math.Min(RowCount, ColumnCount - index),
                    storage.Values, storage.Offset + index * storage.LeadingDimension,
                    1 + storage.LeadingDimension);
            }
            else
            {
                // A non-positive index starts at element (-k, 0), which is -k. The stride 1 + ld
                // moves one step down the diagonal.
                retval = Vector.Create(Math.Min(RowCount + index, ColumnCount),
                    storage.Values, storage.Offset - index, 1 + storage.LeadingDimension);
            }
            // Without Intent.Copy the vector is a live view, and writes through it change this
            // matrix.
            if (intent == Intent.Copy)
                retval = (DenseVector)retval.Clone();

            return retval;
        }
        #endregion

        /// <summary>
        /// Applies a function to the matrix through its eigenvalues.
        /// </summary>
        /// <param name="function">The function to apply.</param>
        public SymmetricMatrix ApplyMatrixFunction(Func<double, double> function)
        {
            // This relies on A = S diag(d) S^T with orthonormal eigenvectors, which gives f(A) =
            // sum of f(d_i) s_i s_i^T. The result is a new matrix and this one is left unchanged.
            if (function == null)
                throw new ArgumentNullException("function");
            // Get the eigenvalue decomposition.
            EigenvalueDecomposition eigDec = GetEigenvalueDecomposition();
            // Get the eigenvectors (corresponding to the columns of this matrix)
            Matrix S = eigDec.RealEigenvectors;
            // Obtain the eigenvalues as a vector.
            Vector d = eigDec.RealEigenvalues;
            // Map them to the given function
            SymmetricMatrix retval = CreateSymmetric(RowCount);
            for (int i = 0; i < RowCount; i++)
            {
                // Each eigenpair adds one rank-one term. A term whose function value is 0 is
                // skipped by the early return in AddOuterProduct.
                retval.AddOuterProduct(function(d[i]), S.GetColumn(i));
            }
            return retval;
        }

        /// <summary>
        /// Forces the matrix to use its own storage.
        /// </summary>
        /// <remarks>This method is used to make a matrix replace its underlying storage with its
        /// own storage. It has no visible effects other than releasing references to the component,
        /// so that the component can be garbage collected if no other references to it exists.</remarks>
        public override void CloneData()
        {
            // Always works with a symmetric matrix
            Array2D<double> newComponent = new Array2D<double>(RowCount, ColumnCount);
            // Only the stored triangle is copied. The new array has offset 0 and a leading
            // dimension of RowCount, and it stops sharing data with any earlier array or view.
            CoreImplementations.LinearAlgebra.Copy(triangleMode, RowCount, RowCount, storage, newComponent);
            storage = newComponent;
        }


        #region Modifications to matrix
        /// <summary>
        /// Subtracts the result of an outer product of a vector with itself.
        /// </summary>
        /// <param name="vector">The vector.</param>
        public SymmetricMatrix SubtractOuterProduct(Vector vector)
        {
            return AddOuterProduct(-1, vector);
        }


        /// <summary>
        /// Adds the result of an outer product of a vector with itself.
        /// </summary>
        /// <param name="vector">The vector.</param>
        public SymmetricMatrix AddOuterProduct(Vector vector)
        {
            return AddOuterProduct(1, vector);
        }

        /// <summary>
        /// Adds the result of an outer product of a vector with itself.
        /// </summary>
        /// <param name="factor">The matrix is multiplied with this factor.</param>
        /// <param name="vector">The vector.</param>
        public SymmetricMatrix AddOuterProduct(double factor, Vector vector)
        {
            if (vector == null)
                throw new ArgumentNullException("vector");

            if (vector.RowCount != RowCount)
                throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Row);

            // A factor of 0 returns at once, so the matrix is left exactly as it was, including
            // any NaN entries.
            if (factor == 0)
                return this;

            // The dense and band cases go to a single rank-one kernel. Anything else is first
            // converted to a dense vector.
            DenseVector denseVector = vector as DenseVector;
            if (denseVector != null)
            {
                CoreImplementations.LinearAlgebra.SymmetricRankUpdate(triangleMode,
                    RowCount, factor, denseVector.Storage, storage);
                return this;
            }

            BandVector bandVector = vector as BandVector;
            if (bandVector != null)
            {
                // Only the block starting at diagonal (startIndex, startIndex) is updated, since
                // the outer product is zero outside the band's index range.
                CoreImplementations.LinearAlgebra.SymmetricRankUpdate(triangleMode,
                    bandVector.endIndex - bandVector.startIndex,
                    factor, bandVector.Storage, storage.From(bandVector.startIndex, bandVector.startIndex));
                return this;
            }

            // Do it by brute force if the stuff is mixed
            denseVector = vector.ToDenseVector();
            // Do the update
            if (triangleMode == MatrixTriangle.Upper)
            {
                // For Upper, the view starts as row 0 of the stored triangle with a stride of ld.
                // Row i from column i onward receives factor * v[i] * v[i..].
                DenseVector columnVector = Vector.Create(RowCount, storage.Values, storage.Offset, storage.LeadingDimension);
                for (int i = 0; i < vector.Length; i++)
                {
                    columnVector.AddScaledInPlace(factor * vector[i], denseVector);
                    // Adding 1 + stride moves the view from (i, i) to (i + 1, i + 1). Its length
                    // drops by one in step with the vector's start.
                    columnVector.Storage =
                        new ArraySlice<double>(columnVector.Storage.Values, columnVector.Storage.Offset + 1 + columnVector.Storage.Stride,
                            columnVector.Storage.Stride);
                    columnVector.RowCount--;
                    denseVector.Storage = denseVector.Storage.Increment();
                    denseVector.RowCount--;
                }
            }
            else
            {
                // For Lower, the view steps down column i from the diagonal with stride 1, which
                // is the same stored data as row i by symmetry.
                DenseVector rowVector = Vector.Create(RowCount, storage.Values, storage.Offset, 1);
                for (int i = 0; i < vector.Length; i++)
                {
                    rowVector.AddScaledInPlace(factor * vector[i], denseVector);
                    rowVector.Storage = new ArraySlice<double>(rowVector.Storage.Values,
                        rowVector.Storage.Offset + 1 + storage.LeadingDimension,
                        rowVector.Storage.Stride);
                    rowVector.RowCount--;
                    denseVector.Storage = denseVector.Storage.Increment();
                    denseVector.RowCount--;
                }
            }
            return this;
        }

        /// <summary>
        /// Adds the result of an outer product of a vector with itself.
        /// </summary>
        /// <param name="factor">The matrix is multiplied with this factor.</param>
        /// <param name="vector1">The vector.</param>
        /// <param name="vector2">The vector.</param>
        public SymmetricMatrix AddSymmetricOuterProduct(double factor, Vector vector1, Vector vector2)
        {
            if (vector1 == null)
                throw new ArgumentNullException("vector1");

            if (vector2 == null)
                throw new ArgumentNullException("vector2");

            if (vector1.RowCount != RowCount)
                throw new DimensionMismatchException(DimensionType.Length, "vector1", DimensionType.Row);

            if (vector2.RowCount != RowCount)
                throw new DimensionMismatchException(DimensionType.Length, "vector2", DimensionType.Row);

            // With factor 0 the matrix is returned unchanged without converting either vector.
            if (factor == 0)
                return this;

            DenseVector denseVector1 = vector1 as DenseVector;
            if (denseVector1 == null)
                denseVector1 = vector1.ToDenseVector();

            DenseVector denseVector2 = vector2 as DenseVector;
            if (denseVector2 == null)
                denseVector2 = vector2.ToDenseVector();

            // This adds factor * (x y^T + y x^T), which is symmetric even when x differs from y.
            CoreImplementations.LinearAlgebra.SymmetricRankUpdate(triangleMode,
                RowCount, factor, denseVector1.Storage, denseVector2.Storage, storage);
            return this;
        }


        /// <summary>
        /// Adds the result of an outer product of a matrix and its transpose to this matrix.
        /// </summary>
        /// <param name="factor">The factor.</param>
        /// <param name="matrix1">The matrix factor.</param>
        /// <param name="matrix2">The matrix factor.</param>
        public SymmetricMatrix AddSymmetricOuterProduct(double factor, Matrix matrix1, Matrix matrix2)
        {
            if (matrix1 == null)
                throw new ArgumentNullException("matrix1");
            if (matrix2 == null)
                throw new ArgumentNullException("matrix2");
            if (matrix1.ColumnCount != matrix2.ColumnCount)
                throw new DimensionMismatchException(DimensionType.Column, "matrix1", DimensionType.Column, "matrix2");
            if (matrix1.RowCount != RowCount)
                throw new DimensionMismatchException(DimensionType.Row, "matrix1", DimensionType.Row);
            if (matrix2.RowCount != RowCount)
                throw new DimensionMismatchException(DimensionType.Row, "matrix2", DimensionType.Row);

            if (factor == 0)
                return this;
            DenseMatrix denseMatrix1 = matrix1 as DenseMatrix;
            if (denseMatrix1 == null)
                denseMatrix1 = matrix1.ToDenseMatrix();
            DenseMatrix denseMatrix2 = matrix2 as DenseMatrix;
            if (denseMatrix2 == null)
                denseMatrix2 = matrix2.ToDenseMatrix();

            // The kernel takes one transpose flag for both inputs, so both matrices must share a
            // storage order.
            TransposeOperation transposeOpA = TransposeOperation.None;
            // If both are row-major, each array is the transpose as stored, and a single Transpose
            // flag covers them both.
            if (denseMatrix1.ElementOrder == MatrixElementOrder.RowMajor)
            {
                if (denseMatrix2.ElementOrder == MatrixElementOrder.RowMajor)
                    transposeOpA = TransposeOperation.Transpose;
                else
                    denseMatrix1 = denseMatrix1.ToDenseMatrix();
            }
            else if (denseMatrix2.ElementOrder == MatrixElementOrder.RowMajor)
                denseMatrix2 = denseMatrix2.ToDenseMatrix();
            CoreImplementations.LinearAlgebra.SymmetricRankUpdate(triangleMode, transposeOpA,
                RowCount, matrix1.ColumnCount,
                factor, denseMatrix1.Storage, denseMatrix2.Storage, 1, storage);
            return this;
        }

        /// <summary>
        /// Adds the result of an outer product of a matrix with itself.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        public SymmetricMatrix SubtractOuterProduct(Matrix matrix)
        {
            return AddOuterProduct(-1, matrix);
        }

        /// <summary>
        /// Adds the result of an outer product of a matrix with itself.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        public SymmetricMatrix AddOuterProduct(Matrix matrix)
        {
            return AddOuterProduct(1, matrix);
        }

        /// <summary>
        /// Adds the result of an outer product of a matrix with itself.
        /// </summary>
        /// <param name="factor">The matrix is multiplied with this factor.</param>
        /// <param name="matrix">The matrix.</param>
        /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <see langword="null"/>.</exception>
        public SymmetricMatrix AddOuterProduct(double factor, Matrix matrix)
        {
            if (matrix == null)
                throw new ArgumentNullException("matrix");
            if (matrix.RowCount != RowCount)
                throw new DimensionMismatchException("matrix", DimensionType.Row);

            if (factor == 0)
                return this;
            DenseMatrix denseMatrix = matrix as DenseMatrix;
            if (denseMatrix == null)
                denseMatrix = matrix.ToDenseMatrix();
            // A row-major array is read as the stored transpose, so Transpose restores A A^T for
            // the matrix as given.
            TransposeOperation transA = (denseMatrix.elementOrder == MatrixElementOrder.ColumnMajor)
                                    ? TransposeOperation.None
                                    : TransposeOperation.Transpose;
            CoreImplementations.LinearAlgebra.SymmetricRankUpdate(
                triangleMode, transA,
                RowCount, denseMatrix.ColumnCount,
                factor, denseMatrix.Storage, 1, storage);
            return this;
        }

        /// <summary>
        /// Computes the product of the transpose of a vector, this matrix and the vector.
        /// </summary>
        public double MultiplySymmetric(Vector vector)
        {
            if (vector.Length != RowCount)
                throw new DimensionMismatchException(DimensionType.Length, "vector",
                    DimensionType.Row);
            DenseVector tmpVector = Vector.Create(vector.Length);
            // This computes A x into a temporary and then takes the dot product with x, giving x^T
            // A x.
            DenseVector productVector = AddProductToVector(1, vector, TransposeOperation.None, 0, tmpVector);
            return productVector.DotProduct(vector);
        }

        /// <summary>
        /// Scales the rows and columns of this matrix.
        /// </summary>
        /// <param name="factors">The factors.</param>
        public SymmetricMatrix ScaleRowsAndColumns(Vector factors)
        {
            // Scaling each stored column and then each stored row forms D A D with D =
            // diag(factors). The diagonal is hit by both passes, which correctly gives f_i^2 *
            // a_ii. For example, factors (2, 3) turn a_01 into 6 * a_01.
            if (triangleMode == MatrixTriangle.Lower)
            {
                // For Lower, column c runs from the diagonal down, which is n - c elements. Row r
                // runs from column 0 to the diagonal, which is r + 1 elements.
                for (int c = 0; c < ColumnCount; c++)
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(ColumnCount - c, factors[c], storage.ColumnFrom(c, c));
                for (int r = 0; r < RowCount; r++)
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(r + 1, factors[r], storage.Row(r));
            }
            else
            {
                // For Upper, column c runs from row 0 to the diagonal, which is c + 1 elements.
                // Row r runs from the diagonal to the right edge, which is n - r elements.
                for (int c = 0; c < ColumnCount; c++)
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(c + 1, factors[c], storage.Column(c));
                for (int r = 0; r < RowCount; r++)
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(RowCount - r, factors[r], storage.RowFrom(r, r));
            }
            return this;
        }

        /// <summary>
        /// Unscales the rows and columns of this matrix.
        /// </summary>
        /// <param name="factors">The factors.</param>
        public SymmetricMatrix UnscaleRowsAndColumns(Vector factors)
        {
            // This is the inverse of ScaleRowsAndColumns and forms D^-1 A D^-1. A zero factor
            // produces infinite or NaN entries.
            if (triangleMode == MatrixTriangle.Lower)
            {
                for (int c = 0; c < ColumnCount; c++)
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(ColumnCount - c, 1 / factors[c], storage.ColumnFrom(c, c));
                for (int r = 0; r < RowCount; r++)
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(r + 1, 1 / factors[r], storage.Row(r));
            }
            else
            {
                for (int c = 0; c < ColumnCount; c++)
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(c + 1, 1 / factors[c], storage.Column(c));
                for (int r = 0; r < RowCount; r++)
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(RowCount - r, 1 / factors[r], storage.RowFrom(r, r));
            }
            return this;
        }

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "matrix", Justification = "Uses extension method.")]
        public override Matrix Multiply(double factor)
        {
            // A factor of 1 returns early without a pass over storage.
            if (factor == 1.0)
                return this;
            // Each stored element is scaled exactly once. The unstored triangle is never read, so
            // it is left alone.
            if (triangleMode == MatrixTriangle.Lower)
            {
                for (int c = 0; c < ColumnCount; c++)
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(ColumnCount - c, factor, storage.ColumnFrom(c, c));
            }
            else
            {
                for (int c = 0; c < ColumnCount; c++)
                    CoreImplementations.LinearAlgebra.MultiplyInPlace(c + 1, factor, storage.Column(c));
            }
            return this;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "matrix", Justification = "Uses extension method.")]
        public override Matrix ElementwiseMultiplyInPlace(Matrix matrix)
        {
            if (matrix == null)
                throw new ArgumentNullException("matrix");
            if (!matrix.IsSymmetrical)
                throw new ArgumentException("'matrix' must be a symmetrical matrix.");
            if (RowCount != matrix.RowCount)
                throw new DimensionMismatchException("matrix", DimensionType.Row);
            if (ColumnCount != matrix.ColumnCount)
                throw new DimensionMismatchException("matrix", DimensionType.Column);
            // Only c <= r is visited. SetValue writes the shared slot, so visiting (c, r) as well
            // would multiply that slot twice.
            for (int r = 0; r < RowCount; r++)
            {
                for (int c = 0; c <= r; c++)
                    SetValue(GetValue(r, c) * matrix.GetValue(r, c), r, c);
            }
            return this;
        }

        /// <summary>
        /// Multiplies this matrix by another matrix.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="transposeA">The transpose operation on the symmetric matrix.</param>
        /// <param name="transposeB">The transpose operation for the argument matrix.</param>
        /// <param name="matrix">The matrix by which the symmetric matrix is multiplied.</param>
        /// <returns></returns>
        public override Matrix Multiply(MatrixOperationSide side, TransposeOperation transposeA,
            TransposeOperation transposeB, Matrix matrix)
        {
            if (matrix == null)
                throw new ArgumentNullException("matrix");
            // A triangular argument has its own product routine. The side and the two transpose
            // flags are swapped so the operand roles stay correct.
            if (matrix is TriangularMatrix)
            {
                side = (side == MatrixOperationSide.Left)
                           ? MatrixOperationSide.Right
                           : MatrixOperationSide.Left;
                return matrix.Multiply(side, transposeB, transposeA, this);
            }
            // The result order follows the argument's transpose, so the output layout matches the
            // argument as it is used.
            MatrixElementOrder order = (transposeB == TransposeOperation.None
                                        || transposeB == TransposeOperation.Conjugate)
                                       ? MatrixElementOrder.ColumnMajor
                                       : MatrixElementOrder.RowMajor;
            int resultRowCount, resultColumnCount;
            // For Right the product is this * op(B). The result has this matrix's rows and op(B)'s
            // columns. For Left it is op(B) * this.
            if (side == MatrixOperationSide.Right)
            {
                resultRowCount = RowCount;
                if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                {
                    if (ColumnCount != matrix.RowCount)
                        throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);

                    resultColumnCount = matrix.ColumnCount;
                }
                else
                {
                    if (ColumnCount != matrix.ColumnCount)
                        throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Column);

                    resultColumnCount = matrix.RowCount;
                }
            }
            else
            {
                // Multiply on the left side.
                // Get the matrix into the right format
                resultColumnCount = RowCount;
                if (transposeB == TransposeOperation.None || transposeB == TransposeOperation.Conjugate)
                {
                    if (matrix.ColumnCount != RowCount)
                        throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);

                    resultRowCount = matrix.RowCount;
                }
                else
                {
                    if (matrix.RowCount != RowCount)
                        throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Row);

                    resultRowCount = matrix.ColumnCount;
                }
            }

            DenseMatrix denseMatrix = matrix as DenseMatrix;
            if (denseMatrix != null)
            {
                // Convert to the format of this matrix if necessary
                if (denseMatrix.elementOrder == MatrixElementOrder.RowMajor)
                {
                    // A row-major array is the column-major storage of B^T. Flipping transposeB
                    // and the output order lets the same array stand in for op(B).
                    transposeB =
                        (transposeB == TransposeOperation.None
                         || transposeB == TransposeOperation.Conjugate)
                        ? TransposeOperation.Transpose
                        : TransposeOperation.None;

                    order = (order == MatrixElementOrder.ColumnMajor)
                            ? MatrixElementOrder.RowMajor
                            : MatrixElementOrder.ColumnMajor;
                }
            }
            else
            {
                if (transposeB == TransposeOperation.None
                    || transposeB == TransposeOperation.Conjugate)
                {
                    denseMatrix = matrix.ToDenseMatrix();
                }
                else
                {
                    // The transpose is formed explicitly here, so the kernel afterwards needs no
                    // transpose flag.
                    denseMatrix = matrix.Transpose().ToDenseMatrix();
                    transposeB = TransposeOperation.None;
                }
            }

            DenseMatrix retval = new DenseMatrix(resultRowCount, resultColumnCount, order);
            // Flipping the side for column-major input and swapping the row and column counts for
            // row-major input match the kernel's convention, which depends on the storage order.
            // The two branches have to change together.
            if (denseMatrix.elementOrder == MatrixElementOrder.ColumnMajor)
            {
                side = (side == MatrixOperationSide.Left)
                                  ? MatrixOperationSide.Right
                                  : MatrixOperationSide.Left;
                // Alpha is 1 and beta is 0, so retval is overwritten rather than accumulated.
                CoreImplementations.LinearAlgebra.SymmetricMultiplyAndAddInPlace(
                    side, triangleMode,
                    resultRowCount, resultColumnCount,
                    1, storage, denseMatrix.Storage, 0, retval.Storage);
            }
            else
            {
                CoreImplementations.LinearAlgebra.SymmetricMultiplyAndAddInPlace(
                    side, triangleMode,
                    resultColumnCount, resultRowCount,
                    1, storage, denseMatrix.Storage, 0, retval.Storage);
            }
            return retval;
        }


        /// <inheritdoc/>
        public override DenseVector AddProductToVector(double alpha,
            Vector vector, TransposeOperation trans, double beta, DenseVector resultVector)
        {
            // Dimensions are checked before any conversion, so a size mismatch throws while
            // resultVector is still unchanged.
            Validate(vector, trans, resultVector);
            DenseVector denseVector = vector as DenseVector;
            if (denseVector == null)
                denseVector = vector.ToDenseVector();
            // Only the stored triangle is read. With beta = 0, resultVector's earlier contents do
            // not affect the result.
            CoreImplementations.LinearAlgebra.SymmetricMultiplyAndAddInPlace(
                triangleMode, RowCount, alpha, storage, denseVector.Storage,
                beta, resultVector.Storage);

            return resultVector;
        }
        #endregion

        #region Transposition
        /// <summary>
        /// Returns the transpose of the matrix.
        /// </summary>
        /// <returns></returns>
        /// <remarks>Since the matrix is symmetrical, the transpose is the matrix itself.</remarks>
        public override Matrix Transpose()
        {
            // The transpose of a symmetric matrix is itself. The result is a shallow copy, not a
            // new array.
            return ShallowCopy();
        }

        #endregion

        #region Decompositions

        /// <summary>
        /// Returns a <see cref="CholeskyDecomposition"/> object for this matrix.
        /// </summary>
        /// <returns>A <see cref="CholeskyDecomposition"/>.</returns>
        public override CholeskyDecomposition GetCholeskyDecomposition(bool overwriteMatrix)
        {
            return new SymmetricCholeskyDecomposition(this, overwriteMatrix);
        }

        /// <summary>
        /// Returns a <see cref="Mathematics.LinearAlgebra.SymmetricIndefiniteDecomposition"/> object for this matrix.
        /// </summary>
        /// <param name="overwriteMatrix">if set to <c>true</c>, a new matrix is created to store the
        /// decomposition.</param>
        /// <returns>A <see cref="Mathematics.LinearAlgebra.SymmetricIndefiniteDecomposition"/>
        /// object for this matrix.</returns>
        public override SymmetricIndefiniteDecomposition GetSymmetricIndefiniteDecomposition(bool overwriteMatrix)
        {
            return new DenseSymmetricIndefiniteDecomposition(this, overwriteMatrix);
        }

        /// <summary>
        /// Gets a eigenvalue decomposition of the matrix.
        /// </summary>
        /// <param name="overwriteMatrix">if set to <c>true</c>, overwrite the matrix.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Uses extension method.")]
        public override EigenvalueDecomposition GetEigenvalueDecomposition(bool overwriteMatrix)
        {
            return new SymmetricEigenvalueDecomposition(this, overwriteMatrix);
        }


        #endregion

        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "rightHandSide", Justification = "Uses extension method.")]
        public override DenseVector Solve(DenseVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException("rightHandSide");

            // Try to do a Cholesky decomposition
            CholeskyDecomposition decomp = GetCholeskyDecomposition();
            // Cholesky succeeds only for positive definite matrices and is tried first. Any other
            // matrix falls back to a general dense solve on a full copy.
            if (decomp.TryDecompose())
            {
                return decomp.Solve(rightHandSide, overwrite);
            }
            // Else use the general method
            return ToDenseMatrix().Solve(rightHandSide, overwrite);
        }


        /// <inheritdoc/>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "rightHandSide", Justification = "Uses extension method.")]
        public override DenseMatrix Solve(DenseMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException("rightHandSide");

            // Try to do a Cholesky decomposition
            CholeskyDecomposition decomp = GetCholeskyDecomposition();
            if (decomp.TryDecompose())
            {
                return decomp.Solve(rightHandSide, overwrite);
            }
            // Else use the general method
            return ToDenseMatrix().Solve(rightHandSide, overwrite);

        }


        /// <inheritdoc/>
        public override DenseMatrix SolveTranspose(DenseMatrix rightHandSide, bool overwrite)
        {
            // A symmetric matrix equals its transpose, so solving with the transpose is the same
            // solve.
            return Solve(rightHandSide, overwrite);
        }

        /// <inheritdoc/>
        public override DenseVector SolveTranspose(DenseVector rightHandSide, bool overwrite)
        {
            return Solve(rightHandSide, overwrite);
        }

        /// <inheritdoc/>
        public override double GetDeterminant()
        {
            // Try to do a Cholesky decomposition
            CholeskyDecomposition decomp = GetCholeskyDecomposition();
            // The determinant comes from the Cholesky factor when it exists. Otherwise it comes
            // from a full dense copy.
            if (decomp.TryDecompose())
                return decomp.GetDeterminant();
            // Else use the general method
            return ToDenseMatrix().GetDeterminant();
        }


        /// <inheritdoc/>
        public override Matrix GetInverse(bool overwrite)
        {
            // Try to do a Cholesky decomposition
            CholeskyDecomposition decomp = GetCholeskyDecomposition(overwrite);
            // Whether the matrix is overwritten is passed on to both decompositions, so after an
            // inverse the original values may be gone.
            if (decomp.TryDecompose())
                return decomp.GetInverse(true);
            // Else use the general method
            LUDecomposition ludec = GetLUDecomposition(overwrite);
            DenseMatrix inverseMatrix = (DenseMatrix)ludec.GetInverse(true);
            // The general inverse of a symmetric matrix is symmetric, so its full column-major
            // array can be wrapped reading the lower triangle only.
            return CreateSymmetric(inverseMatrix.RowCount, inverseMatrix.StorageArray, MatrixTriangle.Lower);
        }


        /// <inheritdoc/>
        public override bool IsSingular()
        {
            CholeskyDecomposition chol = GetCholeskyDecomposition();
            // The Cholesky result is used only when the factorization succeeds. An indefinite
            // matrix is judged on a dense copy.
            if (chol.TryDecompose())
                return chol.IsSingular();
            return ToDenseMatrix().IsSingular();
        }


        /// <inheritdoc/>
        public override double EstimateConditionNumber()
        {
            CholeskyDecomposition chol = GetCholeskyDecomposition();
            if (chol.TryDecompose())
                return chol.EstimateConditionNumber();
            return ToDenseMatrix().EstimateConditionNumber();
        }


        /// <summary>
        /// Gets the eigenvalues of the matrix.
        /// </summary>
        /// <value>The eigenvalues.</value>
        public DenseVector GetEigenvalues()
        {
            // The eigenvalues of a symmetric matrix are real, so only the real parts are returned.
            return GetEigenvalueDecomposition().RealEigenvalues.AsDenseVector();
        }

        internal Array2D<double> Storage
        {
            get { return storage; }
        }

        #region IDoubleStorage Members


        double[] IDoubleStorage.StorageArray
        {
            get { return storage.Values; }
        }


        int IDoubleStorage.StorageOffset
        {
            get { return storage.Offset; }
        }


        int IDoubleStorage.StorageIncrement
        {
            get { return storage.LeadingDimension; }
        }

        #endregion
        #region ISerializable Members

        /// <summary>
        /// Implements the <see cref="ISerializable"/> interface
        /// and is called back by the deserialization event when deserialization
        /// is complete.
        /// </summary>
        /// <param name="info">Serialization information object returned
        /// by the <see cref="GetObjectData"/> method</param>
        /// <param name="context">The serialization context</param>
        private SymmetricMatrix(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The "uplo" and "values" keys must match those written in GetObjectData. The array is
            // reread with offset 0 and a leading dimension of RowCount.
            triangleMode = (MatrixTriangle)info.GetInt32("uplo");
            double[] values = (double[])info.GetValue("values", typeof(double[]));
            storage = new Array2D<double>(values, 0, RowCount);

        }


        /// <summary>
        /// Implements the <see cref="ISerializable"/> interface
        /// and returns the data needed to serialize the current instance.
        /// </summary>
        /// <param name="info">The serialization info in which data is stored.</param>
        /// <param name="context">The streaming context.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            base.GetObjectData(info, context);

            // ToArray produces an array with no offset and a leading dimension of RowCount, which
            // is the layout the deserializing constructor expects. The triangle mode is saved with
            // it so the same triangle is read back.
            double[] values = ToArray();
            info.AddValue("uplo", (int)triangleMode);
            info.AddValue("values", values, values.GetType());
        }

        #endregion
        #region IPermutable Members

        void IPermutable.Permute(Permutation permutation)
        {
            permutation.Apply((IPermutable)this);
        }

        /// <summary>
        /// A permutation's swaps move rows and columns together, so the matrix stays symmetric.
        /// </summary>
        void IPermutable.Swap(int i1, int i2)
        {
            SwapRowsAndColumns(i1, i2);
        }

        #endregion

        /// <summary>
        /// The debugger shows the full rows and columns, with both triangles filled in from the
        /// stored one, plus the triangle mode.
        /// </summary>
        private class DebugView
        {
            private SymmetricMatrix matrix;

            public DebugView(SymmetricMatrix matrix)
            {
                this.matrix = matrix;
            }

            public RowCollection Rows
            {
                get { return this.matrix.Rows; }
            }

            public ColumnCollection Columns
            {
                get { return this.matrix.Columns; }
            }

            public MatrixTriangle TriangleMode
            {
                get { return this.matrix.TriangleMode; }
            }
        }
    }
}
