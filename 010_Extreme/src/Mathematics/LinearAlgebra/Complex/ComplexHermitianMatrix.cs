using System;
using Extreme.Collections;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra.BlockAlgorithms;
using Extreme.Mathematics.Threading;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents a complex Hermitian matrix.
    /// </summary>
    /// <remarks>The type stores the values of one triangle of the
    /// true matrix.</remarks>
    public sealed class ComplexHermitianMatrix : ComplexMatrix
    {
        #region Instance fields

        /// <summary>
        /// Holds the stored triangle only; entries of the other triangle are derived from it by
        /// conjugation in GetValue and are not kept in sync.
        /// </summary>
        Array2D<DoubleComplex> values;
        /// <summary>
        /// Selects which triangle of values is authoritative; every accessor and every native
        /// routine call passes this so both agree on the layout.
        /// </summary>
        MatrixTriangle triangleMode;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ComplexHermitianMatrix"/> class.
        /// </summary>
        /// <param name="dimension">The dimension of the matrix.</param>
        /// <remarks>The values of the matrix are stored in the lower triangle.
        /// </remarks>
        public ComplexHermitianMatrix(int dimension)
            : base(dimension, dimension)
        {
            // A full dimension-by-dimension array is allocated even though only one triangle is
            // used, so the layout stays ordinary column-major with leading dimension equal to
            // dimension.
            this.values = new Array2D<DoubleComplex>(dimension, dimension);
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ComplexHermitianMatrix"/> class with
        /// the specified values.
        /// </summary>
        /// <param name="dimension">The dimension of the matrix.</param>
        /// <param name="values">The numarray of values in
        /// column major order.</param>
        /// <param name="triangleMode">Specifies the entries for the 
        /// values should be returned from.</param>
        /// <remarks>If <paramref name="values"/> is <c>null</c>,
        /// then the values can be added to the matrix after it is
        /// created, for instance using the <see cref="ComplexMatrix.SetValue"/>
        /// method.</remarks>
        public ComplexHermitianMatrix(int dimension, DoubleComplex[] values,
            MatrixTriangle triangleMode)
            : this(dimension, values, triangleMode, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ComplexHermitianMatrix"/> class with
        /// the specified values.
        /// </summary>
        /// <param name="dimension">The dimension of the matrix.</param>
        /// <param name="values">The numarray of values in
        /// column major order.</param>
        /// <param name="reuseComponentArray">Specifies whether the matrix
        /// should use the specified <paramref name="values"/> array. If <c>false</c>,
        /// the array is cloned.</param>
        /// <param name="triangleMode">Specifies the entries for the 
        /// values should be returned from.</param>
        /// <remarks>If <paramref name="values"/> is <c>null</c>,
        /// then the values can be added to the matrix after it is
        /// created, for instance using the <see cref="ComplexMatrix.SetValue"/>
        /// method.</remarks>
        public ComplexHermitianMatrix(int dimension, DoubleComplex[] values,
            MatrixTriangle triangleMode, bool reuseComponentArray)
            : base(dimension, dimension)
        {
            // The caller's array is wrapped from offset 0 with leading dimension equal to
            // dimension, so it must hold at least dimension*dimension entries in column-major
            // order.
            this.values = new Array2D<DoubleComplex>(values, 0, dimension);
            this.triangleMode = triangleMode;

            // When not reusing, CloneData copies only the stored triangle into a fresh array, so
            // later edits to the caller's array no longer affect this matrix.
            if (!reuseComponentArray)
            {
                this.CloneData();
            }
        }

        /// <summary>
        /// Lets a Hermitian view sit inside a larger column-major array: startIndex is the position
        /// of element (0,0) and ldim is the parent's leading dimension.
        /// </summary>
        internal ComplexHermitianMatrix(int dimension, DoubleComplex[] values,
            MatrixTriangle triangleMode, int startIndex, int ldim,
            bool reuseComponentArray)
            : base(dimension, dimension)
        {
            this.values = new Array2D<DoubleComplex>(values, startIndex, ldim);
            this.triangleMode = triangleMode;
            if (!reuseComponentArray)
            {
                this.CloneData();
            }
        }

        /// <summary>
        /// Extracts a matrix from a larger matrix.
        /// </summary>
        /// <param name="matrix">The matrix that a submatrix
        /// is extracted from.</param>
        /// <param name="dimension">The dimension of the submatrix.</param>
        /// <param name="startRow">The first row of the submatrix.</param>
        /// <param name="startColumn">The first column of the submatrix.</param>
        /// <param name="triangleMode">Specifies whether the lower or upper
        /// triangle should be stored.</param>
        /// <param name="reuseComponentArray">Specifies whether the submatrix
        /// should store its entries in the same location as the original matrix
        /// or not. If not, a new numarray of values is allocated for the new
        /// matrix and the values are copied to this array.</param>
        /// <returns>A <see cref="ComplexHermitianMatrix"/> object.</returns>
        /// <remarks>If <paramref name="reuseComponentArray"/> is <c>true</c>,
        /// whenever you change an entry, the original matrix changes as well.
        /// Moreover, the storage of the submatrix is identical to the storage
        /// of the original matrix, and for large matrixes this can help conserve
        /// memory.</remarks>
        public static ComplexHermitianMatrix Extract(ComplexDenseMatrix matrix, int dimension,
            int startRow, int startColumn, MatrixTriangle triangleMode, bool reuseComponentArray)
        {
            if (object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }
            if (dimension < 0)
            {
                throw new ArgumentOutOfRangeException("dimension");
            }

            // A start index equal to the row count is rejected even when dimension is 0, so an
            // empty extract must still start inside the matrix.
            if (startRow < 0 || startRow >= matrix.RowCount)
            {
                throw new ArgumentOutOfRangeException("startRow");
            }
            if (startColumn < 0 || startColumn >= matrix.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("startColumn");
            }

            // Together with the start checks this keeps the whole dimension-square block inside
            // the source; with startRow 3, dimension 2 and 4 rows, 3+2 > 4 fails.
            if (startRow + dimension > matrix.RowCount)
            {
                throw new ArgumentException(ResourceStrings.dimensionMismatchNotEnoughRows);
            }
            if (startColumn + dimension > matrix.ColumnCount)
            {
                throw new ArgumentException(ResourceStrings.dimensionMismatchNotEnoughColumns);
            }

            ComplexHermitianMatrix m;
            // Column-major storage maps directly: element (startRow, startColumn) becomes (0,0) of
            // the view and the parent's leading dimension is reused.
            if (matrix.ElementOrder == MatrixElementOrder.ColumnMajor)
            {
                m = new ComplexHermitianMatrix(dimension, matrix.Storage.Values, triangleMode,
                    matrix.Storage.GetIndex(startRow, startColumn), matrix.Storage.LeadingDimension, true);
            }
            else
            {
                // Row-major storage read as column-major is the transpose, so the stored lower
                // triangle appears as the upper one and the mode must be flipped to keep the same
                // entries.
                triangleMode = (triangleMode == MatrixTriangle.Lower) ? MatrixTriangle.Upper : MatrixTriangle.Lower;
                // Row and column are swapped in GetIndex for the same reason: in the transposed
                // view the block origin is at (startColumn, startRow).
                m = new ComplexHermitianMatrix(dimension, matrix.Storage.Values, triangleMode,
                   matrix.Storage.GetIndex(startColumn, startRow), matrix.Storage.LeadingDimension, true);
            }

            // The view is always built sharing storage first and only copied afterwards, so one
            // construction path serves both choices.
            if (!reuseComponentArray)
            {
                m.CloneData();
            }

            return m;
        }

        /// <summary>
        /// Extracts a Hermitian matrix from a larger matrix.
        /// </summary>
        /// <param name="matrix">The matrix that a submatrix
        /// is extracted from.</param>
        /// <param name="dimension">The dimension of the submatrix.</param>
        /// <param name="startRow">The first row of the submatrix.</param>
        /// <param name="startColumn">The first column of the submatrix.</param>
        /// <param name="triangleMode">Specifies whether the lower or upper
        /// triangle should be stored.</param>
        /// <returns>A <see cref="ComplexHermitianMatrix"/> object.</returns>
        public static ComplexHermitianMatrix Extract(ComplexMatrix matrix, int dimension,
            int startRow, int startColumn, MatrixTriangle triangleMode)
        {
            if (object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }
            if (dimension < 0)
            {
                throw new ArgumentOutOfRangeException("dimension");
            }

            if (startRow < 0 || startRow >= matrix.RowCount)
            {
                throw new ArgumentOutOfRangeException("startRow");
            }
            if (startColumn < 0 || startColumn >= matrix.ColumnCount)
            {
                throw new ArgumentOutOfRangeException("startColumn");
            }

            if (startRow + dimension > matrix.RowCount)
            {
                throw new ArgumentException(ResourceStrings.dimensionMismatchNotEnoughRows);
            }
            if (startColumn + dimension > matrix.ColumnCount)
            {
                throw new ArgumentException(ResourceStrings.dimensionMismatchNotEnoughColumns);
            }

            // This overload always copies into new storage in the default triangle of the new
            // matrix, whatever the source type is.
            ComplexHermitianMatrix m = new ComplexHermitianMatrix(dimension);
            // Only the requested triangle of the source block is read; entries of the other
            // triangle of the source are ignored, and the conjugate rule reconstructs them.
            if (triangleMode == MatrixTriangle.Upper)
            {
                for (int i = 0; i < dimension; i++)
                {
                    // Row i is copied from its diagonal to the block's last column, one row
                    // segment per step: with dimension 3, row 0 copies 3 entries and row 2 copies
                    // 1.
                    matrix.GetRow(startRow + i, startColumn + i, startColumn + dimension - 1).
                        CopyTo(m.GetRow(i, i, dimension - 1));
                }
            }
            else
            {
                for (int j = 0; j < dimension; j++)
                {
                    // Column j is copied from its diagonal down to the block's last row, the
                    // column-wise counterpart of the row loop above.
                    matrix.GetColumn(startColumn + j, startRow + j, startRow + dimension - 1).
                        CopyTo(m.GetColumn(j, j, dimension - 1));
                }
            }

            return m;
        }

        /// <summary>
        /// Creates a Hermitian matrix that is the symmetric outer product 
        /// of a vector, each entry in the matrix being the product of
        /// an entry from the vector with its complex conjugate.
        /// </summary>
        /// <param name="matrix">The matrix from which to create
        /// the Hermitian matrix.</param>
        /// <returns>A <see cref="ComplexHermitianMatrix"/> object.</returns>
        public static ComplexHermitianMatrix FromOuterProduct(ComplexMatrix matrix)
        {
            return FromOuterProduct(matrix, MatrixOperationSide.Left);
        }

        /// <summary>
        /// Creates a Hermitian matrix that is the symmetric outer product 
        /// of a matrix, each entry in the matrix being the product of
        /// an entry from the matrix with its complex conjugate.
        /// </summary>
        /// <param name="matrix">The matrix from which to create
        /// the Hermitian matrix.</param>
        /// <param name="side">Specifies the product should be
        /// formed of the matrix times its complex conjugate transpose,
        /// or its conjugate transpose times itself.</param>
        /// <returns>A <see cref="ComplexHermitianMatrix"/> object.</returns>
        public static ComplexHermitianMatrix FromOuterProduct(ComplexMatrix matrix,
            MatrixOperationSide side)
        {
            ComplexHermitianMatrix a;
            // With Left the result is the conjugate transpose times the matrix (n = column count);
            // otherwise it is the matrix times its conjugate transpose (n = row count). k is the
            // inner dimension summed over.
            int n = (side == MatrixOperationSide.Left) ? matrix.ColumnCount : matrix.RowCount;
            int k = (side == MatrixOperationSide.Left) ? matrix.RowCount : matrix.ColumnCount;

            a = new ComplexHermitianMatrix(n);

            // Check v's data
            ComplexDenseMatrix dm = matrix as ComplexDenseMatrix;
            // The native rank update reads column-major dense storage only, so other layouts are
            // converted first.
            if ((null == dm) || (dm.ElementOrder == MatrixElementOrder.RowMajor))
            {
                dm = matrix.ToDenseMatrix();
            }

            if (side == MatrixOperationSide.Left)
            {
                // Beta of 0.0 ignores the freshly allocated contents of a, so the result is
                // exactly the product and not an accumulation.
                CoreImplementations.LinearAlgebra.HermitianRankUpdate(
                    a.triangleMode, TransposeOperation.ConjugateTranspose,
                    n, k, 1.0, dm.Storage, 0.0, a.values);
            }
            else
            {
                CoreImplementations.LinearAlgebra.HermitianRankUpdate(
                    a.triangleMode, TransposeOperation.None,
                    n, k, 1.0, dm.Storage, 0.0, a.values);
            }

            return a;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets a value indicating whether the matrix is a Hermitian matrix.
        /// </summary>
        public override bool IsHermitian
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the triangle mode (lower or upper triangle).
        /// </summary>
        public MatrixTriangle TriangleMode
        {
            get { return this.triangleMode; }
        }

        /// <summary>
        /// Gets the order in which the matrix elements are stored.
        /// </summary>
        /// <value>Always returns <see cref="MatrixElementOrder.ColumnMajor"/>.</value>
        public override MatrixElementOrder ElementOrder
        {
            get { return MatrixElementOrder.ColumnMajor; }
        }

        internal Array2D<DoubleComplex> Storage
        {
            get { return this.values; }
            set { this.values = value; }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Determines whether an element of the matrix can be written to.
        /// </summary>
        /// <param name="row">The index of the row of the element.</param>
        /// <param name="column">The index of the column of the element.</param>
        /// <returns><c>true</c> if the element indexed by <paramref name="row"/> and 
        /// <paramref name="column"/> is writable, otherwise <c>false</c>.</returns>
        public override bool IsElementWritable(int row, int column)
        {
            return true;
        }

        /// <summary>
        /// Returns the value of an entry in the matrix.
        /// </summary>
        /// <param name="row">The index of the row of the value.</param>
        /// <param name="column">The index of the column of the value.</param>
        /// <returns>The value of the matrix entry at the given indexes.</returns>
        /// <remarks>
        /// If the value of an element outside the storage area is requested,
        /// the value is computed according to the rule of symmety:
        /// M(i,j) = conjugate(M(j,i)).
        /// </remarks>
        public override DoubleComplex GetValue(int row, int column)
        {
            // Below the diagonal a lower-mode matrix holds the value directly, while an upper-mode
            // matrix holds the mirrored entry, which must be conjugated.
            if (row > column)
            {
                if (triangleMode == MatrixTriangle.Upper)
                {
                    DoubleComplex tmp = values[column, row];
                    return tmp.Conjugate();
                }
                return values[row, column];
            }
            else if (row < column)
            {
                if (triangleMode == MatrixTriangle.Upper)
                {
                    return values[row, column];
                }
                else
                {
                    DoubleComplex tmp = values[column, row];
                    return tmp.Conjugate();
                }
            }
            else
            {
                // Only the real part of a diagonal entry is returned, because a Hermitian diagonal
                // is real; any imaginary part left in storage is ignored on read.
                return (double)values[row, column].Re;
            }
        }

        /// <summary>
        /// Sets the value of an entry in the matrix, overwriting the previous value.
        /// </summary>
        /// <param name="value">The value to assign to the matrix entry.</param>
        /// <param name="row">The index of the row of the value.</param>
        /// <param name="column">The index of the column of the value.</param>
        /// <remarks>
        /// If the value of an element outside the storage area is requested,
        /// the value is computed according to the rule of symmety:
        /// M(i,j) = M(j,i)'.
        /// </remarks>
        public override void SetValue(DoubleComplex value, int row, int column)
        {
            // A write always lands in the stored triangle: a value aimed at the other triangle is
            // stored conjugated at the mirrored position, so reading it back gives the value
            // written.
            if (triangleMode == MatrixTriangle.Upper)
            {
                if (row < column)
                {
                    values[row, column] = value;
                }
                else
                {
                    // A diagonal write also takes this path and stores the conjugate; GetValue
                    // later keeps only the real part, so a diagonal imaginary part is dropped.
                    this.values[column, row] = value.Conjugate();
                }
            }
            else
            {
                if (row < column)
                {
                    values[column, row] = value.Conjugate();
                }
                else
                {
                    this.values[row, column] = value;
                }
            }
        }

        /// <summary>
        /// Returns the diagonal specified by an index.
        /// </summary>
        /// <param name="index">The diagonal to return specified as an index from the
        /// main diagonal.</param>
        /// <returns>A vector containing the diagonal elements of the matrix.</returns>
        /// <remarks>For the main diagonal, <paramref name="index"/> is 0. A negative
        /// value indicates super-diagonals and a positive value indicates sub-diagonals.
        /// Since this matrix type is symmetric, super-diagonals and sub-diagonals carry
        /// the same information and return the same vector.</remarks>
        public override ComplexVector GetDiagonal(int index)
        {
            // Valid indexes run from -(n-1) to n-1; for n = 3 that is -2 through 2.
            if (index <= -this.rowCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (index >= this.columnCount)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // Both signs name the same diagonal up to conjugation, so only the magnitude is kept
            // and the sign is then chosen to point into the stored triangle.
            index = Math.Abs(index);
            // The diagonal is negated only if it is a sub-diagonal
            // of an upper-triangular matrix or a super-diagonal
            // of a lower-triangular matrix.
            if (this.triangleMode == MatrixTriangle.Lower)
            {
                index = -index;
            }

            if (index > 0)
            {
                // The returned vector is a strided view into the storage with stride
                // leadingDimension+1, stepping one row and one column at a time; writes to it
                // change the matrix.
                return new ComplexDenseVector(Math.Min(rowCount, columnCount - index),
                    this.Storage.Values, this.Storage.GetIndex(0, index), 1 + this.Storage.LeadingDimension);
            }
            else
            {
                // For n = 4 and index -1 this reads 3 entries starting at element (1,0).
                return new ComplexDenseVector(Math.Min(rowCount + index, columnCount),
                    this.Storage.Values, this.Storage.GetIndex(-index, 0), 1 + this.Storage.LeadingDimension);
            }
        }

        /// <summary>
        /// Ensures the matrix has its own, non-shareable data.
        /// </summary>
        /// <remarks>If the matrix uses shared data (e.g., because it is
        /// a submatrix of a larger matrix), then this method ensures that
        /// it has its own data that are not shared with other matrices
        /// or vectors.</remarks>
        public override void CloneData()
        {
            // The new array has leading dimension equal to rowCount, so any larger leading
            // dimension of a shared parent is dropped.
            Array2D<DoubleComplex> clone = new Array2D<DoubleComplex>(rowCount, columnCount);
            // Only the stored triangle is copied; the other triangle of the clone stays at its
            // default values, which no accessor reads.
            CoreImplementations.LinearAlgebra.Copy(this.triangleMode,
                this.rowCount, this.columnCount, this.Storage, clone);
            this.values = clone;
        }

        /// <summary>
        /// Subtracts the symmetric outer product of a vector with itself 
        /// from the matrix.
        /// </summary>
        /// <param name="vector">The vector to subtract.</param>
        /// <returns>The matrix after updating it with the outer
        /// product of <paramref name="vector"/> with itself.</returns>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="vector"/>
        /// does not match the dimension of the matrix.</exception>
        public ComplexHermitianMatrix SubtractOuterProduct(ComplexVector vector)
        {
            return AddOuterProduct(-1.0, vector);
        }

        /// <summary>
        /// Adds the symmetric outer product of a vector with itself 
        /// to the matrix.
        /// </summary>
        /// <param name="vector">The vector to add.</param>
        /// <returns>The matrix after updating it with the outer
        /// product of <paramref name="vector"/> with itself.</returns>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="vector"/>
        /// does not match the dimension of the matrix.</exception>
        public ComplexHermitianMatrix AddOuterProduct(ComplexVector vector)
        {
            return AddOuterProduct(1.0, vector);
        }

        /// <summary>
        /// Adds the symmetric outer product of a vector with itself, multiplied 
        /// by a factor, to the matrix.
        /// </summary>
        /// <param name="factor">The factor to multiply with before adding.</param>
        /// <param name="vector">The vector to add.</param>
        /// <returns>The matrix after updating it with the outer
        /// product of <paramref name="vector"/> with itself.</returns>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="vector"/>
        /// does not match the dimension of the matrix.</exception>
        public ComplexHermitianMatrix AddOuterProduct(double factor, ComplexVector vector)
        {
            // A zero factor returns before any check, so a vector of the wrong length is accepted
            // silently in that case.
            if (factor == 0.0)
            {
                return this;
            }

            if (vector.Length != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "vector", DimensionType.Row);
            }

            ComplexDenseVector dv = vector as ComplexDenseVector;
            if (!object.ReferenceEquals(dv, null))
            {
                // Updates the stored triangle in place; the matrix itself is returned, no new
                // matrix is made.
                CoreImplementations.LinearAlgebra.HermitianRankUpdate(
                this.triangleMode, vector.Length, factor, dv.Storage, this.values);

                return this;
            }

            ComplexBandVector bv = vector as ComplexBandVector;
            if (null != bv)
            {
                // A band vector is nonzero only between its start and end index, so only the
                // matching diagonal block, starting at (StartIndex, StartIndex), is updated.
                CoreImplementations.LinearAlgebra.HermitianRankUpdate(
                    this.triangleMode, bv.endIndex - bv.startIndex, factor, bv.Storage,
                    this.values.From(bv.StartIndex, bv.StartIndex));
                return this;
            }

            dv = vector.ToDenseVector();

            CoreImplementations.LinearAlgebra.HermitianRankUpdate(
                this.triangleMode, vector.Length, factor, dv.Storage,
                this.values);

            return this;
        }

        /// <summary>
        /// Adds the symmetric outer product of two vectors, multiplied 
        /// by a factor, to the matrix.
        /// </summary>
        /// <param name="factor">The factor to multiply with before adding.</param>
        /// <param name="vector1">The first vector.</param>
        /// <param name="vector2">The second vector.</param>
        /// <returns>The matrix after updating it with the factored symmetric
        /// outer product of <paramref name="vector1"/> with <paramref name="vector2"/>.</returns>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="vector1"/>
        /// or <paramref name="vector2"/>does not match the dimension of the matrix.</exception>
        public ComplexHermitianMatrix AddSymmetricOuterProduct(DoubleComplex factor,
            ComplexVector vector1, ComplexVector vector2)
        {
            // As above, a zero factor skips the length checks.
            if (factor == 0.0)
            {
                return this;
            }

            if (vector1.Length != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "vector1", DimensionType.Row);
            }

            if (vector2.Length != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "vector2", DimensionType.Row);
            }

            ComplexDenseVector dv1 = vector1 as ComplexDenseVector;
            if (object.ReferenceEquals(dv1, null))
            {
                dv1 = vector1.ToDenseVector();
            }

            ComplexDenseVector dv2 = vector2 as ComplexDenseVector;
            if (object.ReferenceEquals(dv2, null))
            {
                dv2 = vector2.ToDenseVector();
            }

            // Both vectors are passed as dense storage; the native routine receives the complex
            // factor as given.
            CoreImplementations.LinearAlgebra.HermitianRankUpdate(
                this.triangleMode, this.rowCount, factor, dv1.Storage, dv2.Storage, this.values);

            return this;
        }

        /// <summary>
        /// Adds the symmetric outer product of two matrices, multiplied 
        /// by a factor, to the matrix.
        /// </summary>
        /// <param name="factor">The factor to multiply with before adding.</param>
        /// <param name="matrix1">The first matrix.</param>
        /// <param name="matrix2">The second matrix.</param>
        /// <returns>The matrix after updating it with the factored symmetric
        /// outer product of <paramref name="matrix1"/> with <paramref name="matrix2"/>.</returns>
        /// <exception cref="DimensionMismatchException">The number of columns of
        /// <paramref name="matrix1"/> and <paramref name="matrix2"/> differ, or their
        /// number of rows does not match the dimension of the matrix.</exception>
        public ComplexHermitianMatrix AddSymmetricOuterProduct(DoubleComplex factor,
            ComplexMatrix matrix1, ComplexMatrix matrix2)
        {
            if (factor == 0.0)
            {
                return this;
            }

            if (matrix1.ColumnCount != matrix2.ColumnCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Column, "matrix1", DimensionType.Column, "matrix2");
            }

            if (matrix1.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, "matrix1", DimensionType.Row);
            }

            if (matrix2.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, "matrix2", DimensionType.Row);
            }

            ComplexDenseMatrix dm1 = matrix1 as ComplexDenseMatrix;
            if ((null == dm1) || (dm1.ElementOrder == MatrixElementOrder.RowMajor))
            {
                dm1 = matrix1.ToDenseMatrix();
            }

            ComplexDenseMatrix dm2 = matrix2 as ComplexDenseMatrix;
            if ((null == dm2) || (dm2.ElementOrder == MatrixElementOrder.RowMajor))
            {
                dm2 = matrix2.ToDenseMatrix();
            }

            // Beta of 1.0 keeps the existing contents and adds the factored product on top.
            CoreImplementations.LinearAlgebra.HermitianRankUpdate(
                this.triangleMode, TransposeOperation.None, rowCount, matrix1.ColumnCount,
                factor, dm1.Storage, dm2.Storage, 1.0, values);

            return this;
        }

        /// <summary>
        /// Subtracts the symmetric outer product of a matrix with itself 
        /// from the matrix.
        /// </summary>
        /// <param name="matrix">The matrix to subtract.</param>
        /// <returns>The matrix after updating it with the outer
        /// product of <paramref name="matrix"/> with itself.</returns>
        /// <exception cref="DimensionMismatchException">The number of rows 
        /// of <paramref name="matrix"/> do not match the dimension of this matrix.</exception>
        public ComplexHermitianMatrix SubtractOuterProduct(ComplexMatrix matrix)
        {
            return AddOuterProduct(-1.0, matrix);
        }

        /// <summary>
        /// Adds the symmetric outer product of a matrix with itself 
        /// to the matrix.
        /// </summary>
        /// <param name="matrix">The matrix to add.</param>
        /// <returns>The matrix after updating it with the outer
        /// product of <paramref name="matrix"/> with itself.</returns>
        /// <exception cref="DimensionMismatchException">The number of rows 
        /// of <paramref name="matrix"/> do not match the dimension of this matrix.</exception>
        public ComplexHermitianMatrix AddOuterProduct(ComplexMatrix matrix)
        {
            return AddOuterProduct(1.0, matrix);
        }

        /// <summary>
        /// Adds the symmetric outer product of a matrix with itself, multiplied 
        /// by a factor, to the matrix.
        /// </summary>
        /// <param name="factor">The factor to multiply with before adding.</param>
        /// <param name="matrix">The matrix to add.</param>
        /// <returns>The matrix after updating it with the outer
        /// product of <paramref name="matrix"/> with itself.</returns>
        /// <exception cref="DimensionMismatchException">The number of rows 
        /// of <paramref name="matrix"/> do not match the dimension of this matrix.</exception>
        public ComplexHermitianMatrix AddOuterProduct(double factor, ComplexMatrix matrix)
        {
            if (factor == 0.0)
            {
                return this;
            }

            if (matrix.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, "matrix", DimensionType.Row);
            }

            ComplexDenseMatrix dm = matrix as ComplexDenseMatrix;
            if ((null == dm) || (dm.ElementOrder == MatrixElementOrder.RowMajor))
            {
                dm = matrix.ToDenseMatrix();
            }

            // The inner dimension is the column count of the converted matrix, so the update is
            // factor times the matrix times its conjugate transpose.
            CoreImplementations.LinearAlgebra.HermitianRankUpdate(
                this.triangleMode, TransposeOperation.None, rowCount, dm.ColumnCount,
                factor, dm.Storage, 1.0, values);

            return this;
        }

        /// <summary>
        /// Adds the symmetric outer product of a matrix with itself, multiplied 
        /// by a factor, to the matrix.
        /// </summary>
        /// <param name="factor">The factor to multiply with before adding.</param>
        /// <param name="matrix">The matrix to add.</param>
        /// <returns>The matrix after updating it with the outer
        /// product of <paramref name="matrix"/> with itself.</returns>
        /// <exception cref="DimensionMismatchException">The number of rows 
        /// of <paramref name="matrix"/> do not match the dimension of this matrix.</exception>
        public ComplexHermitianMatrix AddConjugateOuterProduct(double factor,
            ComplexMatrix matrix)
        {
            if (factor == 0.0)
            {
                return this;
            }

            if (matrix.RowCount != rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, "matrix", DimensionType.Row);
            }

            ComplexDenseMatrix dm = matrix as ComplexDenseMatrix;
            if ((null == dm) || (dm.ElementOrder == MatrixElementOrder.RowMajor))
            {
                dm = matrix.ToDenseMatrix();
            }

            CoreImplementations.LinearAlgebra.HermitianRankUpdate(
                this.triangleMode, TransposeOperation.None, rowCount, dm.ColumnCount,
                factor, dm.Storage, 1.0, values);

            return this;
        }

        /// <summary>
        /// Multiplies the matrix by another matrix.
        /// </summary>
        /// <param name="side">Specifies whether the matrix
        /// is multiplied from the left or the right.</param>
        /// <param name="transposeA">Specifies whether the
        /// matrix should be transposed before multiplying.</param>
        /// <param name="transposeB">Specifies whether the
        /// other matrix should be transposed before multiplying.</param>
        /// <param name="matrix">The matrix to multiply with.</param>
        /// <returns>The matrix resulting from the multiplication.</returns>
        public override ComplexMatrix Multiply(
            MatrixOperationSide side, TransposeOperation transposeA, TransposeOperation transposeB,
            ComplexMatrix matrix)
        {
            if (object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }

            // Triangular multiplication is delegated to the triangular type by swapping sides and
            // the two transpose options, so the same product is formed from the other operand.
            if (matrix is ComplexTriangularMatrix)
            {
                side = (side == MatrixOperationSide.Right)
                    ? MatrixOperationSide.Left : MatrixOperationSide.Right;
                return matrix.Multiply(side, transposeB, transposeA, this);
            }
            else
            {
                // Only None and ConjugateTranspose leave a Hermitian matrix unchanged; other
                // options change the values, so a dense copy does that work instead.
                switch (transposeA)
                {
                    case TransposeOperation.None:
                    case TransposeOperation.ConjugateTranspose:
                        break;
                    default:
                        return this.ToDenseMatrix().Multiply(side, transposeA, transposeB, matrix);
                }

                // Compute the dimensions of the result and the 
                // expected dimensions of the matrix.
                int rd, cd;
                // When B is to be transposed the result is laid out row-major, which reads the
                // column-major kernel output as its transpose.
                MatrixElementOrder order = ((transposeB == TransposeOperation.None)
                    || (transposeB == TransposeOperation.Conjugate))
                    ? MatrixElementOrder.ColumnMajor : MatrixElementOrder.RowMajor;
                if (side == MatrixOperationSide.Right)
                {
                    rd = rowCount;

                    if ((transposeB == TransposeOperation.None)
                        || (transposeB == TransposeOperation.Conjugate))
                    {
                        if (this.columnCount != matrix.RowCount)
                        {
                            throw new DimensionMismatchException(
                                DimensionType.Row, "matrix", DimensionType.Column);
                        }
                        cd = matrix.ColumnCount;
                    }
                    else
                    {
                        if (this.columnCount != matrix.ColumnCount)
                        {
                            throw new DimensionMismatchException(
                                DimensionType.Column, "matrix", DimensionType.Column);
                        }
                        cd = matrix.RowCount;
                    }
                }
                else // Left
                {
                    cd = rowCount;

                    if ((transposeB == TransposeOperation.None)
                        || (transposeB == TransposeOperation.Conjugate))
                    {
                        if (matrix.ColumnCount != rowCount)
                        {
                            throw new DimensionMismatchException(
                                DimensionType.Column, "matrix", DimensionType.Row);
                        }
                        rd = matrix.RowCount;
                    }
                    else
                    {
                        if (matrix.RowCount != rowCount)
                        {
                            throw new DimensionMismatchException(
                                DimensionType.Row, "matrix", DimensionType.Row);
                        }
                        rd = matrix.ColumnCount;
                    }
                }

                ComplexDenseMatrix m = matrix as ComplexDenseMatrix;
                if (!object.ReferenceEquals(m, null))
                {
                    if (m.ElementOrder == MatrixElementOrder.RowMajor)
                    {
                        // The kernel reads column-major storage only, so a row-major dense operand
                        // is converted first.
                        m = m.ToDenseMatrix();
                    }
                }
                else
                {
                    if ((transposeB == TransposeOperation.None)
                        || (transposeB == TransposeOperation.Conjugate))
                    {
                        m = matrix.ToDenseMatrix();
                    }
                    else
                    {
                        // Non-dense operands to be transposed are transposed here once, so
                        // transposeB is reset to None afterwards and the layout selection below
                        // uses the column-major path.
                        m = matrix.ConjugateTranspose().ToDenseMatrix();
                        transposeB = TransposeOperation.None;
                    }
                }

                ComplexDenseMatrix result = new ComplexDenseMatrix(rd, cd, order);

                if (m.ElementOrder == MatrixElementOrder.ColumnMajor)
                {
                    // The kernel's side is the reverse of this method's side; for column-major
                    // operands it is flipped before the call.
                    side = (side == MatrixOperationSide.Right)
                        ? MatrixOperationSide.Left : MatrixOperationSide.Right;

                    CoreImplementations.LinearAlgebra.HermitianMultiplyAndAddInPlace(
                        side, this.triangleMode, rd, cd, DoubleComplex.One, this.values,
                        m.Storage, DoubleComplex.Zero, result.Storage);
                }
                else
                {
                    // For a row-major operand the row and column counts are passed swapped, so the
                    // kernel computes the transposed product directly into the row-major result.
                    CoreImplementations.LinearAlgebra.HermitianMultiplyAndAddInPlace(
                        side, this.triangleMode, cd, rd, DoubleComplex.One, this.values,
                        m.Storage, DoubleComplex.Zero, result.Storage);
                }

                return result;
            }
        }

        /// <summary>
        /// Computes the product between this matrix and a vector 
        /// and adds it to a vector.
        /// </summary>
        /// <param name="alpha">The factor to multiply <paramref name="vector"/> with
        /// before it is multiplied with the matrix.</param>
        /// <param name="vector">The vector to be multiplied with the matrix.</param>
        /// <param name="trans">Specifies whether <paramref name="vector"/> should
        /// be transposed before multiplying.</param>
        /// <param name="beta">The factor to multiply <paramref name="resultVector"/> with
        /// before it is added to the vector product.</param>
        /// <param name="resultVector">The vector to which to add the 
        /// result of the product between this matrix and <paramref name="vector"/>.</param>
        /// <returns>The result of the computation, that is, 
        /// <c>resultVector = alpha * <b>A</b> * vector + beta * resultVector</c>,
        /// where <b>A</b> is the operator matrix.</returns>
        public override ComplexDenseVector AddProductToVector(DoubleComplex alpha,
            ComplexVector vector, TransposeOperation trans, DoubleComplex beta, ComplexDenseVector resultVector)
        {
            if (object.ReferenceEquals(resultVector, null))
            {
                throw new ArgumentNullException("resultVector");
            }
            if (object.ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }

            if (this.ColumnCount != vector.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "vector", DimensionType.Column);
            }
            if (rowCount != resultVector.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "resultVector", DimensionType.Row);
            }

            // conj(A) equals A^T for a Hermitian A, so both take the conjugating path below.
            if (trans == TransposeOperation.Conjugate)
            {
                trans = TransposeOperation.Transpose;
            }

            ComplexDenseVector m = vector as ComplexDenseVector;
            if (object.ReferenceEquals(m, null))
            {
                // For a plain transpose, A^T x equals conj(A conj(x)) when A is Hermitian, so the
                // input is conjugated before the product and the result after it.
                if (trans == TransposeOperation.Transpose)
                {
                    m = vector.Conjugate().ToDenseVector();
                }
                else
                {
                    m = vector.ToDenseVector();
                }
            }
            else
            {
                if (trans == TransposeOperation.Transpose)
                {
                    // A conjugated copy is used, so the caller's dense vector is left unchanged.
                    m = m.Conjugate().ToDenseVector();
                }
            }

            if (trans == TransposeOperation.Transpose)
            {
                // alpha A^T x + beta y = conj(conj(alpha) A conj(x) + conj(beta) conj(y)), so y and
                // the factors are conjugated before the product as well.
                resultVector.ToConjugate();
                alpha = alpha.Conjugate();
                beta = beta.Conjugate();
            }

            CoreImplementations.LinearAlgebra.HermitianMultiplyAndAddInPlace(
                this.triangleMode, rowCount, alpha, this.values, m.Storage, beta, resultVector.Storage);

            if (trans == TransposeOperation.Transpose)
            {
                // The product has already added conj(beta) times the conjugated resultVector, so
                // conjugating the sum gives alpha A^T x + beta y.
                resultVector.ToConjugate();
            }

            return resultVector;
        }

        /// <summary>
        /// Returns the conjugate transpose of this matrix.
        /// </summary>
        /// <returns>The transpose matrix.</returns>
        public override ComplexMatrix ConjugateTranspose()
        {
            // A Hermitian matrix equals its conjugate transpose, so a shallow copy already has the
            // right values.
            return this.ShallowCopy();
        }

        /// <summary>
        /// Returns the Cholesky decomposition of the matrix.
        /// </summary>
        /// <param name="overwriteMatrix">Specifies whether the
        /// decomposition should be stored in place, or whether a
        /// fresh copy of the matrix data should be made.</param>
        /// <returns>A <see cref="ComplexCholeskyDecomposition"/>
        /// object.</returns>
        public override ComplexCholeskyDecomposition GetCholeskyDecomposition(bool overwriteMatrix)
        {
            return new BlockComplexCholeskyDecomposition(this, overwriteMatrix);
        }

        /// <summary>
        /// Returns the eigenvalue decomposition of the matrix.
        /// </summary>
        /// <param name="overwriteMatrix">Specifies whether the
        /// decomposition should be stored in place, or whether a
        /// fresh copy of the matrix data should be made.</param>
        /// <returns>A <see cref="ComplexEigenvalueDecomposition"/>
        /// object.</returns>
        public override ComplexEigenvalueDecomposition GetEigenvalueDecomposition(bool overwriteMatrix)
        {
            return new HermitianEigenvalueDecomposition(this, overwriteMatrix);
        }

        /// <summary>
        /// Solves a system of linear equations, <b>AX = B</b>,
        /// with A being the matrix.
        /// </summary>
        /// <param name="rightHandSide">Right hand side vector.</param>
        /// <param name="overwrite">Specifies whether the solution
        /// should be computed in place.</param>
        /// <returns>The solution of the system, if one exists.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is
        /// <c>null</c>.</exception>
        public override ComplexDenseVector Solve(ComplexDenseVector rightHandSide, bool overwrite)
        {
            if (object.ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }

            // Cholesky is tried first because it succeeds only for positive definite matrices; on
            // failure the general LU path handles indefinite ones.
            ComplexCholeskyDecomposition chol = this.GetCholeskyDecomposition(false);
            if (chol.TryDecompose())
            {
                return chol.Solve(rightHandSide, overwrite);
            }
            ComplexLUDecomposition lud = this.GetLUDecomposition();
            return lud.Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves a system of linear equations, <b>AX = B</b>,
        /// with A being the matrix.
        /// </summary>
        /// <param name="rightHandSide">Right hand side matrix.</param>
        /// <param name="overwrite">Specifies whether the solution
        /// should be computed in place.</param>
        /// <returns>The solution of the system, if one exists.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is
        /// <c>null</c>.</exception>
        public override ComplexDenseMatrix Solve(ComplexDenseMatrix rightHandSide, bool overwrite)
        {
            if (object.ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }

            ComplexCholeskyDecomposition chol = this.GetCholeskyDecomposition(false);
            if (chol.TryDecompose())
            {
                return chol.Solve(rightHandSide, overwrite);
            }
            ComplexLUDecomposition lud = this.GetLUDecomposition();
            return lud.Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Returns the determinant of the matrix.
        /// </summary>
        /// <returns>The determinant.</returns>
        public override DoubleComplex GetDeterminant()
        {
            // First attempt to decompose with the Cholesky algorithm.
            ComplexCholeskyDecomposition chol = this.GetCholeskyDecomposition(false);
            if (chol.TryDecompose())
            {
                return chol.GetDeterminant();
            }
            ComplexLUDecomposition lud = this.GetLUDecomposition();
            return lud.GetDeterminant();
        }

        /// <summary>
        /// Returns the inverse matrix.
        /// </summary>
        /// <param name="overwrite">Specifies whether the computation may be
        /// performed in place.</param>
        /// <returns>The inverse of this matrix. The return value is
        /// <c>null</c> if the matrix is singular.</returns>
        public override ComplexMatrix GetInverse(bool overwrite)
        {
            // First attempt to decompose with the Cholesky algorithm.
            ComplexCholeskyDecomposition chol = this.GetCholeskyDecomposition(overwrite);
            // The decomposition may already have overwritten this matrix when overwrite is true,
            // so the LU path that follows then starts from altered data.
            if (chol.TryDecompose())
            {
                return chol.GetInverse(true);
            }
            else
            {
                // Not a pd matrix, will have to use LU algorithm.
                ComplexLUDecomposition lud = this.GetLUDecomposition(overwrite);
                ComplexDenseMatrix inverse = (ComplexDenseMatrix)lud.GetInverse(true);
                // The dense inverse array is reused without copying and only its lower triangle is
                // read from here on.
                return new ComplexHermitianMatrix(inverse.RowCount, inverse.Storage.Values, MatrixTriangle.Lower);
            }
        }

        /// <summary>
        /// Checks whether the matrix is singular.
        /// </summary>
        /// <returns><c>true</c> if the matrix is a singular matrix, 
        /// otherwise <c>false</c>.</returns>
        public override bool IsSingular()
        {
            ComplexCholeskyDecomposition chol = this.GetCholeskyDecomposition(false);
            if (chol.TryDecompose())
            {
                return chol.IsSingular();
            }

            ComplexLUDecomposition lud = this.GetLUDecomposition();
            return lud.IsSingular();
        }

        /// <summary>
        /// Estimates the condition number of the matrix.
        /// </summary>
        /// <returns>An estimate of the condition number of the matrix.</returns>
        /// <seealso href="http://en.wikipedia.org/wiki/Condition_number">Condition
        /// number (Wikipedia)</seealso>
        public override double EstimateConditionNumber()
        {
            ComplexCholeskyDecomposition chol = this.GetCholeskyDecomposition(false);
            if (chol.TryDecompose())
            {
                return chol.EstimateConditionNumber();
            }
            ComplexLUDecomposition lud = GetLUDecomposition(false);
            return lud.EstimateConditionNumber();
        }

        /// <summary>
        /// Returns the real part of the matrix.
        /// </summary>
        /// <returns>A <see cref="SymmetricMatrix"/> object.</returns>
        public override Matrix GetRealPart()
        {
            SymmetricMatrix m = Matrix.CreateSymmetric(rowCount);

            if (this.triangleMode == MatrixTriangle.Lower)
            {
                // Writes only the lower triangle; a symmetric result needs no more, and the real
                // part of a Hermitian matrix is symmetric.
                for (int j = 0; j < rowCount; j++)
                {
                    for (int i = 0; i <= j; i++)
                    {
                        // GetValue is used rather than raw storage so the diagonal comes back with
                        // its real part only.
                        m.SetValue(this.GetValue(j, i).Re, j, i);
                    }
                }
            }
            else
            {
                for (int j = 0; j < columnCount; j++)
                {
                    for (int i = 0; i <= j; i++)
                    {
                        m.SetValue(this.GetValue(i, j).Re, i, j);
                    }
                }
            }
            return m;
        }

        /// <summary>
        /// Returns the imaginary part of the matrix.
        /// </summary>
        /// <returns>A <see cref="DenseMatrix"/> object.</returns>
        public override Matrix GetImaginaryPart()
        {
            DenseMatrix m = Matrix.Create(rowCount, columnCount);

            // The imaginary part is antisymmetric, so each off-diagonal pair is written with
            // opposite signs and the diagonal keeps its zero.
            if (this.triangleMode == MatrixTriangle.Lower)
            {
                for (int j = 0; j < rowCount; j++)
                {
                    for (int i = 0; i < j; i++)
                    {
                        DoubleComplex value = this.GetValue(j, i);
                        double im = value.Im;
                        m.SetValue(im, j, i);
                        m.SetValue(-im, i, j);
                    }
                }
            }
            else
            {
                for (int j = 0; j < columnCount; j++)
                {
                    for (int i = 0; i < j; i++)
                    {
                        double im = this.GetValue(i, j).Im;
                        m.SetValue(im, i, j);
                        m.SetValue(-im, j, i);
                    }
                }
            }
            return m;
        }
        #endregion
    }
}
