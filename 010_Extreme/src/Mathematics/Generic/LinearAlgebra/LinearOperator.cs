using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    /// <summary>
    /// Represents a generalized linear algebra operation or transformation.
    /// </summary>
    [Serializable]
    public abstract class LinearOperator<T>
        : LF
    {
        int rowCount;
        int columnCount;

        /// <summary>
        /// Every new operator starts from the shared BE&lt;T&gt;.cn value. The RowIndex and
        /// ColumnIndex setters replace metaData with a new value rather than changing it.
        /// </summary>
        internal BE<T> metaData = BE<T>.cn;

        /// <summary>
        /// The ring arithmetic for T is looked up once per element type, when the generic type is
        /// initialized.
        /// </summary>
        internal static IRingOperations<T> O = (IRingOperations<T>)TypeAssociationRegistry.GetInstance(typeof(T), "Arithmetic");

        #region Private methods

        internal static void WH(object parameter, string name)
        {
            if (parameter == null)
                throw new ArgumentNullException(name);
        }

        #endregion

        #region Parameter checking methods

        internal void WH()
        {
            // This check fails unless the operator is square.
            if (RowCount != ColumnCount)
                throw IV.Z();
        }

        internal void WH(int row)
        {
            WH(row, "row");
        }

        internal void WH(int row, string paramName)
        {
            // Valid row indices are 0 through RowCount - 1.
            if (row < 0 || row >= RowCount)
                throw new ArgumentOutOfRangeException(paramName);
        }

        internal void XH(int column)
        {
            XH(column, "column");
        }

        internal void XH(int column, string paramName)
        {
            // Valid column indices are 0 through ColumnCount - 1.
            if (column < 0 || column >= ColumnCount)
                throw new ArgumentOutOfRangeException(paramName);
        }

        internal void WH<A>(LinearOperator<A> other, string paramName)
        {
            // Both dimensions must match exactly. The rows are checked first, so when both differ
            // the row mismatch is the one reported.
            if (rowCount != other.rowCount)
                throw new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Row);

            if (columnCount != other.columnCount)
                throw new DimensionMismatchException(DimensionType.Column, paramName, DimensionType.Column);
        }

        internal void WH<A>(string paramName, LinearOperator<A> other, string otherParamName)
        {
            if (rowCount != other.rowCount)
                throw new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Row,
                    otherParamName);

            if (columnCount != other.columnCount)
                throw new DimensionMismatchException(DimensionType.Column, paramName, DimensionType.Column,
                    otherParamName);
        }

        internal void XH<A>(LinearOperator<A> other, string paramName)
        {
            // Only the row counts are compared here.
            if (rowCount != other.rowCount)
                throw new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Row);
        }

        internal void YH<A>(LinearOperator<A> other, string paramName)
        {
            // Only the column counts are compared here.
            if (columnCount != other.columnCount)
                throw new DimensionMismatchException(DimensionType.Column, paramName, DimensionType.Column);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the LinearOperator class, with the specified number of rows
        /// and columns.
        /// </summary>
        /// <param name="rowCount">The number of rows in the transformation.</param>
        /// <param name="columnCount">The number of columns in the transformation.</param>
        protected LinearOperator(int rowCount, int columnCount)
        {
            // Zero rows or columns are allowed, giving an empty operator; only negative counts are
            // rejected.
            if (rowCount < 0)
                throw new ArgumentOutOfRangeException("rowCount");

            if (columnCount < 0)
                throw new ArgumentOutOfRangeException("columnCount");

            this.rowCount = rowCount;
            this.columnCount = columnCount;
        }

        /// <summary>
        /// Initializes a new instance of the LinearOperator class from serialized data.
        /// </summary>
        /// <param name="info">A SerializationInfo object containing the serialized information
        /// about this object.</param>
        /// <param name="context">A StreamingContext object containing the serialized
        /// contextual information about this object.</param>
        protected LinearOperator(SerializationInfo info, StreamingContext context)
        {
            // No dimensions are read from info here, so rowCount and columnCount stay at zero
            // unless a derived class sets them through the internal setters.
            if (License.V())
                return;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the number of rows of the transformation.
        /// </summary>
        public int RowCount
        {
            get { return rowCount; }
            // The internal setter lets code in this assembly change the dimensions after
            // construction without the constructor's checks against negative values.
            internal set { rowCount = value; }
        }

        /// <summary>
        /// Gets the number of columns of the transformation.
        /// </summary>
        public int ColumnCount
        {
            get { return columnCount; }
            internal set { columnCount = value; }
        }

        #endregion

        #region Overloaded operators

        /// <summary>
        /// Returns the result of left-multiplying the matrix with the given vector (matrix * vector).
        /// </summary>
        /// <param name="transformation">The transformation.</param>
        /// <param name="vector">The vector.</param>
        /// <returns>The result of the multiplication.</returns>
        public static Vector<T> operator *(LinearOperator<T> transformation, Vector<T> vector)
        {
            // Passing null as the result makes the core routine allocate a new vector.
            return LinearOperator<T>.MultiplyInto(transformation, vector, null);
        }

        /// <summary>
        /// Returns the result of left-multiplying the matrix with the given matrix
        /// (matrix * matrix).
        /// </summary>
        /// <param name="transformation">The transformation.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>The result of the multiplication.</returns>
        public static Matrix<T> operator *(LinearOperator<T> transformation, Matrix<T> matrix)
        {
            // This goes through Multiply, so no index labels are carried over to the matrix
            // result.
            return transformation.Multiply(matrix);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Provides the core functionality for computing the product of the operator
        /// and a vector, scaled and added to another vector.
        /// </summary>
        /// <param name="leftFactor">The factor applied to <paramref name="left"/>.</param>
        /// <param name="left">The vector the product is added to.</param>
        /// <param name="productFactor">The factor applied to the product.</param>
        /// <param name="transpose">Indicates whether to use the transpose of this
        /// operator.</param>
        /// <param name="rightFactor">The vector to multiply this operator with.</param>
        /// <param name="result">The preallocated vector to store the result in.</param>
        /// <returns>The result object.</returns>
        protected internal abstract Vector<T> MultiplyAndAddAsLeftFactorCore(T leftFactor, Vector<T> left,
            T productFactor, TransposeOperation transpose, Vector<T> rightFactor, Vector<T> result);

        /// <summary>
        /// Provides the basic functionality for left-multiplying the given vector
        /// by the operator, and place the result into the preallocated vector.
        /// </summary>
        /// <param name="transpose">Indicates whether to use the transpose of this
        /// matrix.</param>
        /// <param name="right">The vector to multiply this operator with.</param>
        /// <param name="result">The preallocated matrix to store the result in.</param>
        /// <returns>The result object.</returns>
        protected abstract Vector<T> MultiplyAsLeftCore(TransposeOperation transpose,
            Vector<T> right, Vector<T> result);

        /// <summary>
        /// Provides the basic functionality for left-multiplying the given matrix
        /// by the operator, and place the result into the preallocated vector.
        /// </summary>
        /// <param name="transpose">Indicates whether to use the transpose of this
        /// matrix.</param>
        /// <param name="right">The matrix to multiply this operator with.</param>
        /// <param name="result">The preallocated matrix to store the result in.</param>
        /// <returns>The result object.</returns>
        protected virtual Matrix<T> MultiplyAsLeftCore(TransposeOperation transpose,
            Matrix<T> right, Matrix<T> result)
        {
            // Only the bits that Operations<T>.abz keeps are used, so any other flags in the
            // caller's transpose value never reach the core multiply.
            transpose &= Operations<T>.abz;

            // A null result is allocated with RowCount rows, or ColumnCount rows when a transpose is
            // asked for. The dimension checks below run only for a caller-supplied result.
            if (ReferenceEquals(result, null))
                result = Matrix<T>.Create((transpose & TransposeOperation.Transpose) == 0 ? RowCount : ColumnCount,
                    right.ColumnCount);
            else if ((transpose & TransposeOperation.Transpose) == 0)
            {
                // Without a transpose, the result must have as many rows as this operator.
                XH(result, "result");

                if (right.ColumnCount != result.ColumnCount)
                    throw new DimensionMismatchException(DimensionType.Column,
                        "result", DimensionType.Column, "right");
            }
            else
            {
                // With a transpose, the product has as many rows as this operator has columns, so
                // the result's row count is compared with ColumnCount rather than RowCount.
                if (ColumnCount != result.RowCount)
                    throw new DimensionMismatchException(DimensionType.Row, "result",
                        DimensionType.Column);

                if (right.ColumnCount != result.ColumnCount)
                    throw new DimensionMismatchException(DimensionType.Column, "result",
                        DimensionType.Column);
            }

            int column = 0;
            // When right and result are the same matrix, each column is copied into temp first, so
            // the product reads the old values while it writes over that column. Without the copy,
            // later elements would be computed from values already overwritten.
            if (ReferenceEquals(right, result))
            {
                Vector<T> temp = Vector<T>.Create(right.RowCount);
                foreach (Vector<T> rightColumn in right.Columns)
                {
                    Vector<T> resultColumn = rightColumn;
                    resultColumn.CopyTo(temp);
                    MultiplyInto(this, transpose, temp, resultColumn);
                }
            }
            else
            {
                foreach (Vector<T> rightColumn in right.Columns)
                {
                    // The column views of result are filled in order; column tracks which result
                    // column pairs with the current column of right.
                    Vector<T> resultColumn = MultiplyInto(this, transpose, rightColumn, result.GetColumn(column++));
                }
            }

            return result;
        }

        /// <summary>
        /// Performs the multiplication beta * Y + alpha * op(A) * X and place the result in Y.
        /// </summary>
        [Obsolete("Use MultiplyAndAddInPlaceAsLeftFactorWith, ScaledMultiplyAsLeftWith, or " +
         "one of their simpler variants instead.")]
        public DenseVector<T> AddProductToVector(T alpha, Vector<T> vector, TransposeOperation trans,
            T beta, DenseVector<T> resultVector)
        {
            // The arguments are reordered for the core call: beta scales resultVector, alpha
            // scales the product, and resultVector is also used as the output, so the sum
            // overwrites it.
            return (DenseVector<T>)MultiplyAndAddAsLeftFactorCore(beta ,resultVector, alpha, trans, vector,
                resultVector);
        }

        /// <summary>
        /// Performs the left multiplication on the given vector, returning the result in a
        /// preallocated vector.
        /// </summary>
        /// <param name="left">The left operator.</param>
        /// <param name="transpose">Indicates that the transpose of the left operator will be used.</param>
        /// <param name="right">The vector to left multiply this matrix with.</param>
        /// <param name="result">The preallocated vector to store the result in. Can be null, in which
        /// case it is automatically allocated.</param>
        public static Vector<T> MultiplyInto(LinearOperator<T> left, TransposeOperation transpose,
            Vector<T> right, Vector<T> result)
        {
            // The core routine returns the vector it used, which is a new one when result was
            // null. Metadata is therefore applied to the returned vector, not to the argument.
            result = left.MultiplyAsLeftCore(transpose, right, result);

            // Transfer the meta data, if relevant.
            if (ReferenceEquals(result.Index, null))
            {
                Matrix<T> matrix = left as Matrix<T>;
                if (!ReferenceEquals(matrix, null))
                {
                    // A transposed product is labelled by this matrix's column index, a plain
                    // product by its row index. Only Matrix<T> operators carry these labels.
                    result.fx = result.fx.
                        DB(YL.dzi(transpose) ? matrix.ColumnIndex : matrix.RowIndex);
                }
            }

            return result;
        }

        /// <summary>
        /// Performs the left multiplication on the given vector, returning the result in a
        /// preallocated vector.
        /// </summary>
        /// <param name="left">The left operator.</param>
        /// <param name="right">The vector to left multiply this matrix with.</param>
        /// <param name="result">The preallocated vector to store the result in. Can be null, in which
        /// case it is automatically allocated.</param>
        public static Vector<T> MultiplyInto(LinearOperator<T> left, Vector<T> right, Vector<T> result)
        {
            return MultiplyInto(left, TransposeOperation.None, right, result);
        }

        /// <summary>
        /// Performs the left multiplication on the given matrix, returning the result in a
        /// preallocated matrix.
        /// </summary>
        /// <param name="left">The left operator.</param>
        /// <param name="transpose">Indicates that the transpose of the left operator will be used.</param>
        /// <param name="right">The matrix to left multiply this matrix with.</param>
        /// <param name="result">The preallocated matrix to store the result in. Can be null, in which
        /// case it is automatically allocated.</param>
        public static Matrix<T> MultiplyInto(LinearOperator<T> left, TransposeOperation transpose,
    Matrix<T> right, Matrix<T> result)
        {
            // The matrix overloads call the core routine directly and carry over no labels, unlike
            // the vector overload.
            return left.MultiplyAsLeftCore(transpose, right, result);
        }

        /// <summary>
        /// Performs the left multiplication on the given matrix, returning the result in a
        /// preallocated matrix.
        /// </summary>
        /// <param name="left">The left operator.</param>
        /// <param name="right">The matrix to left multiply this matrix with.</param>
        /// <param name="result">The preallocated matrix to store the result in. Can be null, in which
        /// case it is automatically allocated.</param>
        public static Matrix<T> MultiplyInto(LinearOperator<T> left, Matrix<T> right, Matrix<T> result)
        {
            return left.MultiplyAsLeftCore(TransposeOperation.None, right, result);
        }

        /// <summary>
        /// Performs a left transformation on the given vector.
        /// </summary>
        /// <param name="operation">The operation to apply to the transformation matrix.</param>
        /// <param name="vector">The vector to transform.</param>
        /// <returns>A vector representing the result of the transformation.</returns>
        [Obsolete("Use the static Multiply method instead.")]
        public Vector<T> Multiply(TransposeOperation operation, Vector<T> vector)
        {
            // This obsolete overload bypasses MultiplyInto, so no index labels reach the result.
            return MultiplyAsLeftCore(operation, vector, null);
        }

        /// <summary>
        /// Performs a left transformation on the given matrix.
        /// </summary>
        /// <param name="operation">The operation to apply to the transformation matrix.</param>
        /// <param name="matrix">The matrix to transform.</param>
        /// <returns>A matrix representing the result of the transformation.</returns>
        [Obsolete("Use the static Multiply method instead.")]
        public Matrix<T> Multiply(TransposeOperation operation, Matrix<T> matrix)
        {
            return MultiplyAsLeftCore(operation, matrix, null);
        }

        /// <summary>
        /// Transforms the given vector; that is, produces A * v, where A is the transformation.
        /// </summary>
        /// <param name="vector">The vector to transform.</param>
        /// <returns>A vector representing the result of the transformation.</returns>
        public Vector<T> Multiply(Vector<T> vector)
        {
            return MultiplyInto(this, TransposeOperation.None, vector, null);
        }

        /// <summary>
        /// Transforms the given vector; that is, produces At * v, where At is the transpose
        /// of the transformation.
        /// </summary>
        /// <param name="vector">The vector to transform.</param>
        /// <returns>A vector representing the result of the transformation.</returns>
        public Vector<T> MultiplyTranspose(Vector<T> vector)
        {
            // This is the conjugate transpose. For real element types it matches a plain
            // transpose, but the solve methods below use TransposeOperation.Transpose.
            return MultiplyInto(this, TransposeOperation.ConjugateTranspose, vector, null);
        }

        /// <summary>
        /// Transforms the given matrix; that is, produces A * M, where A is the transformation.
        /// </summary>
        /// <param name="matrix">The matrix to transform.</param>
        /// <returns>A matrix representing the result of the transformation.</returns>
        public Matrix<T> Multiply(Matrix<T> matrix)
        {
            return MultiplyAsLeftCore(TransposeOperation.None, matrix, null);
        }

        /// <summary>
        /// Transforms the given matrix; that is, produces At * M, where At is the transpose
        /// of the transformation.
        /// </summary>
        /// <param name="matrix">The matrix to transform.</param>
        /// <returns>A matrix representing the result of the transformation.</returns>
        public Matrix<T> MultiplyTranspose(Matrix<T> matrix)
        {
            return MultiplyAsLeftCore(TransposeOperation.ConjugateTranspose, matrix, null);
        }

        /// <summary>
        /// When the implementing class is overridden in a derived class, returns the solution x of the system
        /// Ax = b, placing it in a preallocated vector.
        /// </summary>
        public abstract Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result);

        /// <summary>
        /// Obtains the solution to the linear system with the given matrix into a preallocated
        /// matrix.
        /// </summary>
        /// <param name="operation">The operation to apply to the transformation matrix.</param>
        /// <param name="rightHandSide">The matrix representing the right hand sides of the equations
        /// in the system.</param>
        /// <returns>A matrix with the solution vectors as its columns.</returns>
        public virtual Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
        {
            // The right-hand side must have as many rows as the operator has rows, or as many rows
            // as the operator has columns for a transposed solve. Its column count is free.
            WH((object)rightHandSide, "rightHandSide");
            if (YL.dzi(operation))
            {
                if (ColumnCount != rightHandSide.RowCount)
                    throw new DimensionMismatchException(DimensionType.Column, "rightHandSide",
                        DimensionType.Row);
            }
            else
                XH(rightHandSide, "rightHandSide");

            // A caller-supplied result must match the right-hand side in both dimensions.
            if (ReferenceEquals(result, null))
                result = Matrix<T>.Create(rightHandSide.RowCount, rightHandSide.ColumnCount);
            else
                rightHandSide.WH("rightHandSide", result, "result");

            // When result is rightHandSide itself, each column is solved in place. This relies on
            // the vector SolveInto accepting the same vector as input and output.
            if (ReferenceEquals(result, rightHandSide))
            {
                foreach (Vector<T> column in rightHandSide.Columns)
                {
                    SolveInto(operation, column, column);
                }
            }
            else
            {
                int column = 0;
                foreach (Vector<T> rightHandSideColumn in rightHandSide.Columns)
                {
                    Vector<T> temp = SolveInto(operation, rightHandSideColumn, result.Columns[column++]);
                }
            }

            // The result keeps the right-hand side's labels. When no column index is present, one
            // is taken from this matrix: the column index for a transposed solve, otherwise the
            // row index.
            BE<T> resultMetaData = rightHandSide.metaData;
            if (resultMetaData.Z == null)
            {
                if (this is Matrix<T> matrix)
                    resultMetaData = resultMetaData.EB(YL.dzi(operation) ?
                        matrix.ColumnIndex : matrix.RowIndex);
            }
            // The labels are attached to the result just before it is returned.
            return result.WH(resultMetaData);
        }

        /// <summary>
        /// Obtains the solution vector to the linear system with the given right hand side.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector of the linear system.</param>
        /// <returns>A vector representing the solution.</returns>
        public Vector<T> Solve(Vector<T> rightHandSide)
        {
            return SolveInto(TransposeOperation.None, rightHandSide, null);
        }

        /// <summary>
        /// Obtains the solution vector to the linear system with the given right hand side.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector of the linear system.</param>
        /// <param name="overwrite">Indicates whether the provided vector should be used as storage
        /// for the result. Use this option to save memory.</param>
        /// <returns>A vector representing the solution.</returns>
        public Vector<T> Solve(DenseVector<T> rightHandSide, bool overwrite)
        {
            // With overwrite set, the solution is written into rightHandSide and its original
            // values are lost.
            return SolveInto(TransposeOperation.None, rightHandSide, overwrite ? rightHandSide : null);
        }

        /// <summary>
        /// Obtains the solution vector to the linear system with the given right hand side.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector of the linear system.</param>
        /// <returns>A vector representing the solution.</returns>
        public Matrix<T> Solve(Matrix<T> rightHandSide)
        {
            return SolveInto(TransposeOperation.None, rightHandSide, null);
        }

        /// <summary>
        /// Obtains the solution vector to the linear system with the given right hand side.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector of the linear system.</param>
        /// <param name="overwrite">Indicates whether the provided vector should be used as storage
        /// for the result. Use this option to save memory.</param>
        /// <returns>A vector representing the solution.</returns>
        public Matrix<T> Solve(DenseMatrix<T> rightHandSide, bool overwrite)
        {
            return SolveInto(TransposeOperation.None, rightHandSide, overwrite ? rightHandSide : null);
        }

        /// <summary>
        /// Obtains the solution vector to the linear system with the given right hand side.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector of the linear system.</param>
        /// <returns>A vector representing the solution.</returns>
        public Vector<T> SolveTranspose(Vector<T> rightHandSide)
        {
            return SolveInto(TransposeOperation.Transpose, rightHandSide, null);
        }

        /// <summary>
        /// Obtains the solution vector to the linear system with the given right hand side.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector of the linear system.</param>
        /// <param name="overwrite">Indicates whether the provided vector should be used as storage
        /// for the result. Use this option to save memory.</param>
        /// <returns>A vector representing the solution.</returns>
        public Vector<T> SolveTranspose(DenseVector<T> rightHandSide, bool overwrite)
        {
            return SolveInto(TransposeOperation.Transpose, rightHandSide, overwrite ? rightHandSide : null);
        }

        /// <summary>
        /// Obtains the solution vector to the linear system with the given right hand side.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector of the linear system.</param>
        /// <returns>A vector representing the solution.</returns>
        public Matrix<T> SolveTranspose(Matrix<T> rightHandSide)
        {
            return SolveInto(TransposeOperation.Transpose, rightHandSide, null);
        }

        /// <summary>
        /// Obtains the solution vector to the linear system with the given right hand side.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector of the linear system.</param>
        /// <param name="overwrite">Indicates whether the provided vector should be used as storage
        /// for the result. Use this option to save memory.</param>
        /// <returns>A vector representing the solution.</returns>
        public Matrix<T> SolveTranspose(DenseMatrix<T> rightHandSide, bool overwrite)
        {
            return SolveInto(TransposeOperation.Transpose, rightHandSide, overwrite ? rightHandSide : null);
        }

        /// <summary>
        /// Obtains the determinant of the current matrix.
        /// </summary>
        public virtual T GetDeterminant()
        {
            // Operators that have no determinant keep this default and throw.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Obtains the inverse of the operator.
        /// </summary>
        public Matrix<T> GetInverse()
        {
            return GetInverse(false);
        }

        /// <summary>
        /// Obtains the inverse of the operator.
        /// </summary>
        /// <param name="overwrite">Indicates whether the provided object should be used as storage
        /// for the result. Use this option to save memory.</param>
        public virtual Matrix<T> GetInverse(bool overwrite)
        {
            // The inverse is found by solving against an identity matrix of size RowCount. This
            // only makes sense for a square operator, and the overwrite flag is ignored here.
            SparseCompressedColumnMatrix<T> identity = SparseCompressedColumnMatrix<T>.CreateIdentity(
            RowCount);

            return this.Solve(identity);
        }

        /// <summary>
        /// When overridden in a derived class, estimates the condition number
        /// of the decomposed linear transformation.
        /// </summary>
        /// <returns>An estimate of the condition number.</returns>
        public virtual T EstimateConditionNumber()
        {
            // Without an override, estimating the condition number is not supported.
            throw new NotSupportedException();
        }

        /// <summary>
        /// When overridden in a derived class, determines whether the
        /// linear operator is singular (i.e. whether it has non-trivial
        /// null space).
        /// </summary>
        /// <returns>True if the matrix is singular.</returns>
        public virtual bool IsSingular()
        {
            // An operator counts as singular when its rank is below the smaller dimension. For
            // example, a 4x3 operator of rank 2 is singular, and one of rank 3 is not.
            return Rank() < Math.Min(RowCount, ColumnCount);
        }

        /// <summary>
        /// When overridden in a derived class, returns the rank of the linear
        /// transformation, that is, the dimension of the vector space
        /// spanned by all possible results of the linear tranformation.
        /// Also evaluates all singular values that are less than tolerance
        /// what they would otherwise be considered to be equal zero.
        /// </summary>
        /// <param name="tolerance">The tolerance, or the threshold value for singular
        /// value approximation.</param>
        /// <returns>The rank of the transformation.</returns>
        public abstract int Rank(T tolerance);

        /// <summary>
        /// Returns the rank of the linear
        /// transformation, that is, the dimension of the vector space
        /// spanned by all possible results of the linear tranformation.
        /// </summary>
        /// <returns>The rank of the transformation.</returns>
        public int Rank()
        {
            // A tolerance of -1 is passed to Rank(T). How that value is interpreted is left to the
            // implementing class.
            return Rank(Operations<T>.FromInt32(-1));
        }

        /// <summary>
        /// When overridden in a derived class, obtains serialization information.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> instance to write the data to.</param>
        /// <param name="context">Specifies the serialization context.</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the type of the elements of the operator.
        /// </summary>
        public Type ElementType
        {
            get
            {
                return typeof(T);
            }
        }

        /// <summary>
        /// Accesses the indexing object defining the locations of the rows of the matrix.
        /// </summary>
        public Extreme.Collections.IIndex RowIndex
        {
            get { return metaData.V; }
            // The setter builds a new metadata value through EB instead of changing the existing
            // one.
            set { metaData = metaData.EB(value); }
        }

        /// <summary>
        /// Accesses the indexing object defining the locations of the columns of the matrix.
        /// </summary>
        public Extreme.Collections.IIndex ColumnIndex
        {
            get { return metaData.Z; }
            // The setter builds a new metadata value through FB instead of changing the existing
            // one.
            set { metaData = metaData.FB(value); }
        }

        #endregion
    }
}
