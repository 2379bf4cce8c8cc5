using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Generic.LinearAlgebra;

namespace Extreme.Mathematics.Generic
{
    /// <summary>
    /// Defines the interface for a two-dimensional matrix.
    /// </summary>
    /// <typeparam name="T">The type of the elements in the matrix.</typeparam>
    [System.Diagnostics.DebuggerDisplay("{RowCount}x{ColumnCount} {Structure} {GetType().Name}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(Matrix<>.MF))]
    public abstract partial class Matrix<T> : LinearOperator<T>, IFormattable, IDisposable,
        ISummarizable, IEquatable<Matrix<T>>, LF, System.Collections.IStructuralEquatable
    {
        #region Operations

        /// <summary>
        /// Divides each column j by factors[j], so the factor vector needs one entry per column,
        /// not per row.
        /// </summary>
        protected virtual Matrix<T> UnscaleColumnsCore(Vector<T> factors, Matrix<T> result)
        {
            if (factors.Length != ColumnCount)
                throw new DimensionMismatchException(
                    DimensionType.Length,
                    "factors",
                    DimensionType.Row);

            // Computed before result is replaced below: a null result becomes a copy of this
            // matrix, so both a null result and result == this mean the values to divide already
            // sit in result.
            bool reuse =
                ReferenceEquals(this, result) ||
                ReferenceEquals(result, null);
            // The copy uses NonzeroElementsWritable so the in-place division below can write to
            // every stored element.
            if (ReferenceEquals(result, null))
                result = CopyToOrClone(result, CloningMethod.NonzeroElementsWritable);
            else
                WH(result, "result");

            int j = 0;
            // In-place path: result already holds this matrix's values, so each of its columns is
            // divided by its own factor.
            if (reuse)
            {
                foreach (var column in result.Columns)
                    column.DivideInPlace(factors.GetValue(j++));
            }
            else
            {
                // Out-of-place path: result is written from this matrix's columns as reciprocal
                // times column. For example, factor 4 turns column (8, 2) into 0.25 * (8, 2) = (2,
                // 0.5).
                foreach (var column in Columns)
                    Vector<T>.MultiplyInto(Operations<T>.Reciprocal(factors[j]), column,
                        result.GetColumn(j++));
            }
            return result;
        }
        #endregion



        #region Multiplication

        /// <summary>
        /// Computes the product of a <paramref name="matrix" /> and a
        /// <paramref name="vector" />.
        /// </summary>
        /// <param name="matrix">The left factor of the multiplication.</param>
        /// <param name="vector">The right factor of the multiplication.</param>
        /// <returns></returns>
        public static DenseVector<T> Multiply(Matrix<T> matrix, Vector<T> vector)
        {
            if (ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");
            if (ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");

            // A times x needs x to have one entry per column. For example, a 3x2 matrix needs a
            // vector of length 2, and the product has length 3.
            if (matrix.ColumnCount != vector.Length)
                throw new DimensionMismatchException(
                    DimensionType.Column,
                    "matrix",
                    DimensionType.Length,
                    "vector");

            return MultiplyInto(matrix, vector, null).AsDenseVector();
        }

        /// <summary>
        /// Computes the product of a <paramref name="vector" /> and a
        /// <paramref name="matrix" />.
        /// </summary>
        /// <param name="vector">The left factor of the multiplication.</param>
        /// <param name="matrix">The right factor of the multiplication.</param>
        /// <returns></returns>
        [Obsolete]
        public static DenseVector<T> Multiply(Vector<T> vector, Matrix<T> matrix)
        {
            if (ReferenceEquals(matrix, null))
                throw new ArgumentNullException("matrix");
            if (ReferenceEquals(vector, null))
                throw new ArgumentNullException("vector");

            // x times A is computed as the transpose of A times x, so x needs one entry per row,
            // and the product has one entry per column.
            if (matrix.RowCount != vector.Length)
                throw new DimensionMismatchException(
                    DimensionType.Row,
                    "matrix",
                    DimensionType.Length,
                    "vector");

            return MultiplyInto(matrix, TransposeOperation.Transpose, vector, null).AsDenseVector();
        }

        /// <summary>
        /// Row count of op(A). Any flag combination that includes the Transpose bit swaps the
        /// dimensions. For example, a 3x2 matrix gives 3 for None and 2 for Transpose or
        /// ConjugateTranspose.
        /// </summary>
        internal int WH(TransposeOperation a)
        {
            return (a & TransposeOperation.Transpose) != 0 ?
                ColumnCount :
                RowCount;
        }

        /// <summary>
        /// Column count of op(A), the complement of WH. This is the length a right-hand vector must
        /// have.
        /// </summary>
        internal int XH(TransposeOperation a)
        {
            return (a & TransposeOperation.Transpose) != 0 ?
                RowCount :
                ColumnCount;
        }

        /// <summary>
        /// Performs the multiplication of a vector by the current matrix.
        /// </summary>
        /// <param name="transpose">Indicates whether the calculation
        /// should assume the transpose of the current matrix.</param>
        /// <param name="right">The factor to be multiplied by the left.</param>
        /// <param name="result">If set, the object to receive the result
        /// of the multiplication.</param>
        /// <returns></returns>
        protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose,
            Vector<T> right, Vector<T> result)
        {
            IV.O(this, right, transpose, result);
            // Masks the requested operation with Operations<T>.abz before the switch. If a
            // combination is reduced to no case below, result is left untouched.
            transpose &= Operations<T>.abz;

            // A new result has WH(transpose) entries, the row count of op(A).
            if (ReferenceEquals(result, null))
                result = Vector<T>.Create(this.WH(transpose));
            else if (ReferenceEquals(result, right))
                // The specification of the operation does not allow a result vector
                // that shares the same memory with the right operand.
                right = right.Clone();

            int j = 0;
            // Walking columns keeps storage order for column-based layouts. The Conjugate case
            // walks rows because it has no transpose.
            switch (transpose)
            {
                case TransposeOperation.None:
                    // None accumulates y = sum of x[j] * column j, so result must start at zero.
                    // Without this, a caller-supplied result would keep its old values.
                    result.SetToZero();
                    foreach (var column in Columns)
                        result.AddScaledInPlace(right.GetValue(j++), column);
                    break;

                // For A^T x, entry j is the dot product of column j with x, so every entry is
                // overwritten and no zeroing is needed.
                case TransposeOperation.Transpose:
                    foreach (var column in Columns)
                        result.SetValue(column.DotProduct(right), j++);
                    break;

                case TransposeOperation.ConjugateTranspose:
                    foreach (var column in Columns)
                        result.SetValue(column.ConjugateDotProduct(right), j++);
                    break;

                case TransposeOperation.Conjugate:
                    foreach (var row in Rows)
                        result.SetValue(row.ConjugateDotProduct(right), j++);
                    break;
            }
            return result;
        }


        /// <summary>
        /// Multiplies the <paramref name="left" /> and <paramref name="right" />
        /// matrices automatically choosing an algorithm that is appropriate
        /// for the type and dimensions of the matrices.
        /// </summary>
        /// <param name="leftFactor">The left factor of the product.</param>
        /// <param name="left">A preinitialized matrix to which
        /// the result is added.</param>
        /// <param name="productFactor">The scaling factor for the product.</param>
        /// <param name="transpose">Specifies which operation to perform
        /// on the left factor of the product.</param>
        /// <param name="rightFactor">The right factor of the product.</param>
        /// <param name="result">If set, the object to receive the
        /// output of the calculation.</param>
        /// <returns>A matrix that is the result of the operation. This
        /// is either a new matrix object or the preinitialized result
        /// if it was specified.</returns>
        protected internal override Vector<T> MultiplyAndAddAsLeftFactorCore(T leftFactor,
            Vector<T> left, T productFactor,
            TransposeOperation transpose, Vector<T> rightFactor, Vector<T> result)
        {
            IV.O(this, rightFactor, transpose, result);
            transpose &= Operations<T>.abz;

            // When leftFactor is zero, the left vector does not count, so only productFactor *
            // op(A) * x is computed into result.
            if (Operations<T>.IsZero(leftFactor))
                // No need to compute product, since it's going to
                // be multiplied by zero.
                return MultiplyAsLeftCore(transpose, rightFactor, result)
                    .MultiplyInPlace(productFactor);

            // Set the result to left.
            result = Vector<T>.MultiplyInto(leftFactor, left, result);

            // Result now holds leftFactor * left. Each case below only adds productFactor * op(A)
            // * rightFactor to it and never overwrites it.
            int j = 0;
            // Add the columns
            switch (transpose)
            {
                // For None, every column is added scaled by productFactor * rightFactor[j]. This
                // is the column form of the product.
                case TransposeOperation.None:
                    foreach (Vector<T> column in Columns)
                        result.AddScaledInPlace(
                            Operations<T>.Multiply(productFactor, rightFactor.GetValue(j++)),
                            column);
                    break;

                // For transposed cases, entry j gets productFactor times the dot product of column
                // j with rightFactor, added to its current value.
                case TransposeOperation.Transpose:
                    foreach (Vector<T> column in Columns)
                        result.SetValue(
                            Operations<T>.Add(
                                result.GetValue(j),
                                Operations<T>.Multiply(
                                    productFactor,
                                    column.DotProduct(rightFactor))),
                            j++);
                    break;

                case TransposeOperation.ConjugateTranspose:
                    foreach (Vector<T> column in Columns)
                        result.SetValue(
                            Operations<T>.Add(
                                result.GetValue(j),
                                Operations<T>.Multiply(
                                    productFactor,
                                    column.ConjugateDotProduct(rightFactor))),
                            j++);
                    break;

                case TransposeOperation.Conjugate:
                    foreach (Vector<T> row in Rows)
                        result.SetValue(
                            Operations<T>.Add(
                                result.GetValue(j),
                                Operations<T>.Multiply(
                                    productFactor,
                                    row.ConjugateDotProduct(rightFactor))),
                            j++);
                    break;
            }

            return result;
        }
        #endregion

        #region Sums and extrema

        /// <summary>
        /// Computes the sum of the elements in every row of the matrix.
        /// </summary>
        /// <returns></returns>
        public virtual DenseVector<T> GetRowSums()
        {
            // One sum per row. The result carries RowIndex, which ReduceRows sets.
            return ReduceRows(v => v.Sum());
        }

        /// <summary>
        /// Computes the sum of the elements in every column of the matrix.
        /// </summary>
        /// <returns></returns>
        public virtual DenseVector<T> GetColumnSums()
        {
            return ReduceColumns(v => v.Sum());
        }

        /// <summary>
        /// Determines the maximum value of all elements in the matrix.
        /// </summary>
        /// <returns></returns>
        public virtual T Max()
        {
            // The search starts from the first column's maximum. A matrix with no columns
            // returns default(T) (zero for numeric types).
            T m = default(T);
            bool first = true;
            foreach (var column in Columns)
            {
                var v = column.Max();
                if (first || Operations<T>.Compare(v, m) > 0)
                    m = v;
                first = false;
            }
            return m;
        }

        /// <summary>
        /// Determines the largest absolute value of all elements in the matrix.
        /// </summary>
        /// <returns></returns>
        public virtual T AbsoluteMax()
        {
            // Absolute values are never below zero, so starting from default(T) matches starting
            // from the first element except when there are no columns.
            T m = default(T);
            foreach (var column in Columns)
            {
                var v = column.AbsoluteMax();
                if (Operations<T>.Compare(v, m) > 0)
                    m = v;
            }
            return m;
        }

        /// <summary>
        /// Determines the minimum value of all elements in the matrix.
        /// </summary>
        /// <returns></returns>
        public virtual T Min()
        {
            // The search starts from the first column's minimum. A matrix with no columns
            // returns default(T).
            T m = default(T);
            bool first = true;
            foreach (var column in Columns)
            {
                var v = column.Min();
                if (first || Operations<T>.Compare(v, m) < 0)
                    m = v;
                first = false;
            }
            return m;
        }

        /// <summary>
        /// Determines the smallest absolute value of all elements
        /// in the matrix.
        /// </summary>
        /// <returns></returns>
        public virtual T AbsoluteMin()
        {
            // The search starts from the first column's smallest absolute value. A matrix with
            // no columns returns default(T).
            T m = default(T);
            bool first = true;
            foreach (var column in Columns)
            {
                var v = column.AbsoluteMin();
                if (first || Operations<T>.Compare(v, m) < 0)
                    m = v;
                first = false;
            }
            return m;
        }
        #endregion

        #region Reductions and mappings

        /// <summary>
        /// Performs a user-defined reduction along the specified dimension.
        /// </summary>
        /// <typeparam name="U">The type of the result of the computation.</typeparam>
        /// <param name="function">The function to apply to the lanes.</param>
        /// <param name="dimension">The dimension along which to apply the reduction.</param>
        /// <returns></returns>
        public DenseVector<U> Reduce<U>(Func<Vector<T>, U> function, DimensionType dimension)
        {
            // Row reduces each row to one value (length RowCount). Column reduces each column
            // (length ColumnCount). Any other dimension value is rejected.
            switch (dimension)
            {
                case DimensionType.Row:
                    return ReduceRows(function);
                case DimensionType.Column:
                    return ReduceColumns(function);
                default:
                    throw new ArgumentOutOfRangeException("dimension");
            }
        }

        /// <summary>
        /// Performs a user-defined reduction on the columns of the matrix.
        /// </summary>
        /// <typeparam name="U">The type of the result of the user-defined function.</typeparam>
        /// <param name="function">A function that accepts a vector and
        /// computes a scalar value from it.</param>
        /// <returns></returns>
        public DenseVector<U> ReduceColumns<U>(Func<Vector<T>, U> function)
        {
            if (ReferenceEquals(function, null))
                throw new ArgumentNullException("function");

            // The result has one entry per column, in column order. It takes the matrix's
            // ColumnIndex so its labels line up with the columns.
            var result = Vector<U>.Create(ColumnCount);
            int j = 0;
            foreach (var column in Columns)
            {
                result.SetValue(function(column), j++);
            }
            result.Index = ColumnIndex;
            return result;
        }

        /// <summary>
        /// Performs a map over the columns of the matrix.
        /// </summary>
        /// <param name="function">The function to apply to the columns.</param>
        /// <returns></returns>
        public Matrix<T> MapColumns(Func<Vector<T>, Vector<T>, Vector<T>> function)
        {
            if (ReferenceEquals(function, null))
                throw new ArgumentNullException("function");

            // The function gets each column as both input and output. Its return value is ignored,
            // so only writes into the second argument change the matrix.
            foreach (var column in Columns)
            {
                function(column, column);
            }
            return this;
        }

        /// <summary>
        /// Performs a user-defined reduction on the rows of the matrix.
        /// </summary>
        /// <typeparam name="U">The type of the result of the user-defined function.</typeparam>
        /// <param name="function">A function that accepts a vector and
        /// computes a scalar value from it.</param>
        /// <returns></returns>
        public DenseVector<U> ReduceRows<U>(Func<Vector<T>, U> function)
        {
            if (ReferenceEquals(function, null))
                throw new ArgumentNullException("function");

            // One entry per row, in row order, labeled with RowIndex.
            var result = Vector<U>.Create(RowCount);
            int j = 0;
            foreach (var row in Rows)
            {
                result.SetValue(function(row), j++);
            }
            result.Index = RowIndex;
            return result;
        }

        public Matrix<T> MapRows(
            Func<Vector<T>, Vector<T>, Vector<T>> function)
        {
            // Validate arguments
            if (ReferenceEquals(function, null))
                throw new ArgumentNullException("function");

            // Same contract as MapColumns: each row is passed as both source and destination, and
            // the returned vector is discarded.
            foreach (var row in Rows)
            {
                function(row, row);
            }

            return this;
        }
        #endregion

        #region Scaled products

        /// <summary>
        /// Returns left + factor * op(leftFactor) * op(rightFactor) in a new matrix. Null result
        /// asks the callee to allocate one.
        /// </summary>
        public static Matrix<T> AddScaledProduct(Matrix<T> left, T factor,
            Matrix<T> leftFactor, TransposeOperation leftOperation,
            Matrix<T> rightFactor, TransposeOperation rightOperation)
        {
            return AddScaledProductInto(left, factor, leftFactor, leftOperation,
                rightFactor, rightOperation, null);
        }

        /// <summary>
        /// Adds the scaled product into this matrix, which serves as both the addend and the
        /// destination.
        /// </summary>
        public Matrix<T> AddScaledProductInPlace(T factor,
            Matrix<T> leftFactor, TransposeOperation leftOperation,
            Matrix<T> rightFactor, TransposeOperation rightOperation)
        {
            return AddScaledProductInto(this, factor, leftFactor, leftOperation,
                rightFactor, rightOperation, this);
        }
        public static Matrix<T> AddScaledProductInto(Matrix<T> left, T factor,
            Matrix<T> leftFactor, TransposeOperation leftOperation,
            Matrix<T> rightFactor, TransposeOperation rightOperation,
            Matrix<T> result)
        {
            // Validate parameters
            if (ReferenceEquals(left, null))
                throw new ArgumentNullException("left");
            if (ReferenceEquals(leftFactor, null))
                throw new ArgumentNullException("leftFactor");
            if (ReferenceEquals(rightFactor, null))
                throw new ArgumentNullException("rightFactor");

            // Checks that op(leftFactor) and op(rightFactor) are compatible before the shapes of
            // left are compared.
            IV.O(
                leftFactor, leftOperation,
                rightFactor, rightOperation);

            // n is the row count of op(leftFactor) and p is the column count of op(rightFactor).
            // Left must be n x p. For example, (3x4)*(4x5) needs a 3x5 left.
            var n = leftFactor.WH(leftOperation);
            var p = rightFactor.XH(rightOperation);
            if (left.RowCount != n)
                throw IV.O("left");
            if (left.ColumnCount != p)
                throw IV.V("left");
            // The operand with higher Precedence performs the product. Ties go to the left factor,
            // so two operands of the same type always use the left-factor path.
            if (leftFactor.Precedence >= rightFactor.Precedence)
            {
                // The left factor wants to be evaluated first
                // as the left factor of the final product.
                return leftFactor.MultiplyAndAddAsLeftFactorCore(
                    left, factor, leftOperation, rightFactor, rightOperation,
                    result);
            }
            else
            {
                // The right factor wants to be evaluated first,
                // either as the left or the right factor of the final product,
                // depending on its type.
                return rightFactor.MultiplyAndAddAsRightFactorCore(
                    left, factor, leftFactor, leftOperation, rightOperation,
                    result);
            }
        }

        /// <summary>
        /// Similar to matrix multiplication, except that the scaled product of the two
        /// matrices is added to the scaled left matrix.
        /// </summary>
        /// <param name="left">The left hand matrix in the addition as well as the left
        /// factor of the multiplication.</param>
        /// <param name="factor">The precomputed scaling factor for the left matrix.</param>
        /// <param name="leftOperation" />
        /// <param name="rightFactor">The right matrix in the multiplication.</param>
        /// <param name="rightOperation" />
        /// <param name="result">The output matrix.</param>
        /// <returns></returns>
        protected internal virtual Matrix<T> MultiplyAndAddAsLeftFactorCore(
            Matrix<T> left, T factor, TransposeOperation leftOperation,
            Matrix<T> rightFactor, TransposeOperation rightOperation,
            Matrix<T> result)
        {
            // The output takes its shape from left, which AddScaledProductInto has already checked
            // to be n x p.
            var n = left.RowCount;
            var p = left.ColumnCount;
            if (ReferenceEquals(result, null))
                result = Matrix<T>.Create(n, p);
            else
                IV.AB("left", left, "result", result);

            // Row labels come from result, then left, then the product's other factor, and the
            // first non-null one wins. When rightOperation transposes, its RowIndex labels the
            // product's columns, not its rows.
            var rowIndex = result.RowIndex ?? left.RowIndex ??
                (YL.dzi(rightOperation) ?
                    rightFactor.RowIndex :
                    rightFactor.ColumnIndex);
            var columnIndex = result.ColumnIndex ??
                left.ColumnIndex ??
                (YL.dzi(leftOperation) ?
                    this.ColumnIndex :
                    this.RowIndex);
            // The chosen labels are attached to result before any values are written.
            result.metaData = result.metaData.GB(rowIndex, columnIndex);

            // Column j of the output is left column j plus factor * op(this) * (column j of
            // op(rightFactor)). When rightFactor is transposed, that column is row j of the stored
            // matrix.
            if (YL.dzi(rightOperation))
            {
                for (int j = 0; j < p; j++)
                    MultiplyAndAddAsLeftFactorCore(Operations<T>.One,
                        left.GetColumn(j), factor, leftOperation,
                        rightFactor.GetRow(j), result.GetColumn(j));
            }
            else
            {
                for (int j = 0; j < p; j++)
                    MultiplyAndAddAsLeftFactorCore(Operations<T>.One,
                        left.GetColumn(j), factor, leftOperation,
                        rightFactor.GetColumn(j), result.GetColumn(j));
            }
            return result;
        }

        /// <summary>
        /// Computes the product with this instance as the right factor. This operation is
        /// left-associative, which means that it is equivalent to multiplying the matrix
        /// in case with the transpose of the left factor.
        /// </summary>
        /// <param name="left">The left hand matrix in the addition as well as the left
        /// factor of the multiplication.</param>
        /// <param name="factor">The precomputed scaling factor for the left matrix.</param>
        /// <param name="leftFactor">The right matrix in the multiplication.</param>
        /// <param name="leftOperation" />
        /// <param name="rightOperation" />
        /// <param name="result">The output matrix.</param>
        /// <returns></returns>
        public virtual Matrix<T> MultiplyAndAddAsRightFactorCore(
            Matrix<T> left, T factor,
            Matrix<T> leftFactor, TransposeOperation leftOperation,
            TransposeOperation rightOperation, Matrix<T> result)
        {
            // This matrix is the right factor here. The product is formed through transposes so
            // that the left-factor vector kernel can be reused.
            var n = left.RowCount;
            var p = left.ColumnCount;
            if (ReferenceEquals(result, null))
                result = Matrix<T>.Create(n, p);
            else
                IV.AB("left", left,
                    "result", result);

            var rowIndex = result.RowIndex ?? left.RowIndex ??
                (YL.dzi(rightOperation) ?
                    this.RowIndex :
                    this.ColumnIndex);
            var columnIndex = result.ColumnIndex ?? left.ColumnIndex ??
                (YL.dzi(leftOperation) ?
                    leftFactor.ColumnIndex :
                    leftFactor.RowIndex);
            result.metaData = result.metaData.GB(rowIndex, columnIndex);

            // Both operations are converted with YL.O, which flips the operand roles for the
            // transposed form.
            leftOperation = YL.O(leftOperation);

            rightOperation = YL.O(rightOperation);

            // Each pass takes row j of left as the addend and writes output row j.
            if (YL.dzi(leftOperation))
            {
                for (int j = 0; j < n; j++)
                    MultiplyAndAddAsLeftFactorCore(Operations<T>.One,
                        left.GetRow(j), factor, rightOperation,
                        leftFactor.GetRow(j),
                        result.GetRow(j));
            }
            else
            {
                for (int j = 0; j < n; j++)
                    MultiplyAndAddAsLeftFactorCore(Operations<T>.One,
                        left.GetRow(j), factor, rightOperation,
                        leftFactor.GetColumn(j), result.GetRow(j));
            }
            return result;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Computes the determinant of the matrix and returns that value.
        /// </summary>
        /// <returns></returns>
        public override T GetDeterminant()
        {
            // WH() is called before the factorization, and its checks must pass before any work
            // starts.
            WH();
            // Every matrix type uses the dense LU path unless a subclass overrides
            // GetLUDecomposition.
            var luD = GetLUDecomposition();
            return luD.GetDeterminant();
        }


        /// <summary>
        /// Computes an estimate of the condition number of the matrix.
        /// If the matrix is singular, the condition number is infinity.
        /// </summary>
        /// <returns></returns>
        public override T EstimateConditionNumber()
        {
            var luD = GetLUDecomposition();
            return luD.EstimateConditionNumber();
        }

        /// <summary>
        /// Computes the condition number using the singular
        /// value decomposition of the matrix.
        /// You should usually prefer the faster
        /// <see cref="EstimateConditionNumber" /> method.
        /// </summary>
        /// <returns></returns>
        public virtual T GetConditionNumber()
        {
            // Only singular values are requested. Skipping the singular vectors makes this cheaper
            // than a full SVD.
            var svd = GetSingularValueDecomposition(
                SingularValueDecompositionFactors.SingularValues, false);
            return svd.EstimateConditionNumber();
        }

        /// <summary>
        /// Calculate the singular values using an SVD decomposition.
        /// </summary>
        /// <returns></returns>
        public virtual DenseVector<T> GetSingularValues()
        {
            var svd = GetSingularValueDecomposition(
                SingularValueDecompositionFactors.SingularValues, false);
            return svd.SingularValues.ToDenseVector();
        }

        /// <summary>
        /// Returns a value indicating whether the matrix is singular.
        /// </summary>
        public override bool IsSingular()
        {
            var luD = GetLUDecomposition();
            return luD.IsSingular();
        }

        /// <summary>
        /// Computes the inverse of the matrix.
        /// </summary>
        /// <param name="overwrite">Specifies whether to work in-place and
        /// destroy the input matrix in the process, overwriting it with the
        /// result of the calculation.</param>
        /// <returns></returns>
        public override Matrix<T> GetInverse(bool overwrite)
        {
            // WH() is called before factoring, as in GetDeterminant.
            WH();
            // If overwrite is true, the stored values may be replaced by the LU factors.
            var luD = GetLUDecomposition(overwrite);
            // True is passed because the LU factors are no longer needed once the inverse is
            // formed.
            return luD.GetInverse(true);
        }
        #endregion

        #region Decompositions

        /// <summary>
        /// Computes the lower-upper decomposition for this instance.
        /// </summary>
        /// <returns></returns>
        public LUDecomposition<T> GetLUDecomposition()
        {
            return GetLUDecomposition(false);
        }

        /// <summary>
        /// Computes the lower-upper decomposition for this instance,
        /// potentially overwriting it.
        /// </summary>
        /// <param name="overwriteMatrix"> if set to <c>true</c> the input matrix is
        /// destroyed in the process, overwriting it with the calculation output.</param>
        /// <returns></returns>
        public virtual LUDecomposition<T> GetLUDecomposition(bool overwriteMatrix)
        {
            // Fall back to DenseMatrix
            return ToDenseMatrix().GetLUDecomposition(true);
        }

        /// <summary>
        /// Computes the Cholesky factorization of the current symmetric
        /// positive definite matrix.
        /// </summary>
        /// <returns></returns>
        public CholeskyDecomposition<T> GetCholeskyDecomposition()
        {
            return GetCholeskyDecomposition(false);
        }

        /// <summary>
        /// Computes the Cholesky factorization of a symmetric positive
        /// definite matrix.
        /// </summary>
        /// <param name="overwriteMatrix"> if set to <c>true</c> the input matrix
        /// is destroyed in the process, overwriting it with the calculation output.</param>
        /// <returns></returns>
        public virtual CholeskyDecomposition<T> GetCholeskyDecomposition(bool overwriteMatrix)
        {
            // Cholesky is defined only for symmetric input. Non-symmetric matrices are rejected
            // before any copy is made.
            if (!IsSymmetrical)
                throw new InvalidOperationException();

            // Fall back to DenseMatrix
            return ToDenseMatrix().GetCholeskyDecomposition(true);
        }

        /// <summary>
        /// Computes the symmetric indefinite factorization of a symmetric
        /// indefinite or negative definite matrix.
        /// </summary>
        /// <returns></returns>
        public IndefiniteDecomposition<T> GetSymmetricIndefiniteDecomposition()
        {
            return GetSymmetricIndefiniteDecomposition(false);
        }

        /// <summary>
        /// Computes the symmetric indefinite factorization of a symmetric
        /// indefinite or negative definite matrix.
        /// </summary>
        /// <param name="overwriteMatrix"> if set to <c>true</c> the input matrix
        /// is destroyed in the process, overwriting it with the calculation output .</param>
        /// <returns></returns>
        public virtual IndefiniteDecomposition<T> GetSymmetricIndefiniteDecomposition(
            bool overwriteMatrix)
        {
            // The symmetric indefinite factorization reads only one triangle, so symmetry is
            // required up front.
            if (!IsSymmetrical)
                throw new InvalidOperationException();

            // Fall back to DenseMatrix
            return ToDenseMatrix().GetSymmetricIndefiniteDecomposition(true);
        }
        /// <summary>
        /// Computes the Hermitian indefinite factorization of a Hermitian
        /// indefinite or negative definite matrix.
        /// </summary>
        /// <returns></returns>
        public IndefiniteDecomposition<T> GetHermitianIndefiniteDecomposition()
        {
            return GetHermitianIndefiniteDecomposition(false);
        }

        /// <summary>
        /// Computes the Hermitian indefinite factorization of a Hermitian
        /// indefinite or negative definite matrix.
        /// </summary>
        /// <param name="overwriteMatrix"> if set to <c>true</c> the input matrix
        /// is destroyed in the process, overwriting it with the calculation output.</param>
        /// <returns></returns>
        public virtual IndefiniteDecomposition<T> GetHermitianIndefiniteDecomposition(
            bool overwriteMatrix)
        {
            // The Hermitian variant requires IsHermitian, which is a different test from
            // IsSymmetrical for complex T.
            if (!IsHermitian)
                throw new InvalidOperationException();

            // Fall back to DenseMatrix
            return ToDenseMatrix().GetHermitianIndefiniteDecomposition(true);
        }

        /// <summary>
        /// Computes the QR decomposition of the matrix this instance.
        /// </summary>
        /// <returns></returns>
        public QRDecomposition<T> GetQRDecomposition()
        {
            return GetQRDecomposition(false);
        }

        /// <summary>
        /// Computes the QR decomposition of the matrix this instance.
        /// </summary>
        /// <param name="overwriteMatrix"> if set to <c>true</c> the input matrix
        /// is destroyed in the process, overwriting it with the calculation output.</param>
        /// <returns></returns>
        public virtual QRDecomposition<T> GetQRDecomposition(bool overwriteMatrix)
        {
            // The overwriteMatrix argument is ignored, and the dense copy is the one that gets
            // overwritten.
            return ToDenseMatrix().GetQRDecomposition(true);
        }

        /// <summary>
        /// Computes the singular value decomposition of the current <see cref="Matrix{T}" />
        /// instance.
        /// </summary>
        /// <returns></returns>
        public SingularValueDecomposition<T> GetSingularValueDecomposition()
        {
            return GetSingularValueDecomposition(
                SingularValueDecompositionFactors.All, false);
        }

        /// <summary>
        /// Computes the singular value decomposition of the current
        /// <see cref="Matrix{T}" />
        /// instance.
        /// </summary>
        /// <param name="requestedFactors">Specifies what decomposition
        /// factors should be returned.</param>
        /// <returns></returns>
        public virtual SingularValueDecomposition<T> GetSingularValueDecomposition(
            SingularValueDecompositionFactors requestedFactors)
        {
            return GetSingularValueDecomposition(requestedFactors, false);
        }

        /// <summary>
        /// Computes the singular value decomposition of the current
        /// <see cref="Matrix{T}" />
        /// instance.
        /// </summary>
        /// <param name="requestedFactors">Specifies what decomposition
        /// factors should be returned.</param>
        /// <param name="overwriteMatrix"> if set to <c>true</c> the input matrix
        /// is destroyed in the process, overwriting it with the calculation output.</param>
        /// <returns></returns>
        public virtual SingularValueDecomposition<T> GetSingularValueDecomposition(
            SingularValueDecompositionFactors requestedFactors,
            bool overwriteMatrix)
        {
            // The overwriteMatrix argument is ignored, and the dense copy is the one that gets
            // overwritten.
            return ToDenseMatrix().GetSingularValueDecomposition(
                requestedFactors, true);
        }

        /// <summary>
        /// Computes the eigenvalue decomposition of the current instance.
        /// </summary>
        /// <returns></returns>
        public EigenvalueDecomposition<T> GetEigenvalueDecomposition()
        {
            return GetEigenvalueDecomposition(false);
        }

        /// <summary>
        /// Computes the eigenvalue decomposition of the current instance.
        /// </summary>
        /// <param name="overwriteMatrix">if set to <c>true</c> the input matrix
        /// is destroyed in the process, overwriting it with the calculation output.</param>
        /// <returns></returns>
        public virtual EigenvalueDecomposition<T> GetEigenvalueDecomposition(bool overwriteMatrix)
        {
            // Unlike the other fallbacks, overwriteMatrix is passed through to the dense call.
            return ToDenseMatrix().GetEigenvalueDecomposition(overwriteMatrix);
        }

        /// <summary>
        /// Computes the Moore-Penrose generalized inverse of this matrix.
        /// </summary>
        /// <returns></returns>
        public virtual Matrix<T> GetPseudoInverse()
        {
            // A full SVD is computed because the pseudo-inverse needs the singular vectors as well
            // as the singular values.
            var svd = GetSingularValueDecomposition();
            return svd.GetPseudoInverse();
        }
        #endregion

        #region Linear equations

        /// <summary>
        /// Solves the matrix equation <b>A</b> <i>X</i> = <b>B</b>, where this instance
        /// represents A and <c>rightHandSide</c> is <b>B</b>.
        /// </summary>
        /// <param name="operation"></param>
        /// <param name="rightHandSide">The right hand side of the equation.</param>
        /// <param name="result">If set, the object to receive the
        /// result of the calculation.</param>
        /// <returns></returns>
        public override Vector<T> SolveInto(TransposeOperation operation,
            Vector<T> rightHandSide, Vector<T> result)
        {
            // Non-symmetric matrices go straight to LU. Symmetric ones try Cholesky first and fall
            // back to the indefinite factorization when Cholesky fails.
            if (!IsSymmetrical)
                // Do general purpose LU solve
                return GetLUDecomposition().SolveInto(operation, rightHandSide, result);
            else
            {
                // Try symmetric positive-definite Cholesky factorization
                var cholD = GetCholeskyDecomposition();
                // TryDecompose returns false instead of throwing when the matrix is not positive
                // definite, so the indefinite path below catches that case.
                if (cholD.TryDecompose())
                    return cholD.SolveInto(operation, rightHandSide, result);
                else
                {
                    // Factorize to symmetrical indefinite form
                    return GetSymmetricIndefiniteDecomposition().SolveInto(
                        operation, rightHandSide, result);
                }
            }
        }

        /// <summary>
        /// Solves the matrix equation <b>A</b> <i>X</i> = <b>B</b>, where this instance
        /// represents A and <c>rightHandSide</c> is <b>B</b>.
        /// </summary>
        /// <param name="operation" />
        /// <param name="rightHandSide">The right hand side of the equation.</param>
        /// <param name="result">If set, the object to receive the
        /// result of the calculation.</param>
        /// <returns></returns>
        public override Matrix<T> SolveInto(TransposeOperation operation,
            Matrix<T> rightHandSide, Matrix<T> result)
        {
            // Same strategy as the vector overload: LU for non-symmetric matrices, then Cholesky,
            // then indefinite.
            if (!IsSymmetrical)
                // Do general purpose LU solve
                return GetLUDecomposition().SolveInto(operation, rightHandSide, result);
            else
            {
                // Try symmetric positive-definite Cholesky factorization
                var cholD = GetCholeskyDecomposition();
                if (cholD.TryDecompose())
                    return cholD.SolveInto(operation, rightHandSide, result);
                else
                {
                    // Factorize to symmetrical indefinite form
                    return GetSymmetricIndefiniteDecomposition().SolveInto(
                        operation, rightHandSide, result);
                }
            }
        }
        #endregion

        #region Miscellaneous

        /// <summary>
        /// Computes the rank of the current instance.
        /// </summary>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public override int Rank(T tolerance)
        {
            // Compute the SVD and get the Rank from that.
            var svd = GetSingularValueDecomposition(
                SingularValueDecompositionFactors.SingularValues, false);
            // Rank is the number of singular values above tolerance. Only singular values are
            // computed.
            return svd.Rank(tolerance);
        }
        #endregion

        #region Equality testing and hashing

        public override bool Equals(object obj)
        {
            return Equals(obj as Matrix<T>);
        }

        public static bool operator ==(Matrix<T> matrix1, Matrix<T> matrix2)
        {
            // Two null references are equal, and a null compared with a non-null matrix is not.
            // Neither case dereferences null.
            if ((object)matrix1 == null)
                return null == (object)matrix2;
            else
                return matrix1.Equals(matrix2);
        }


        public static bool operator !=(Matrix<T> matrix1, Matrix<T> matrix2)
        {
            return !(matrix1 == matrix2);
        }

        public override int GetHashCode()
        {
            // XOR of every element's hash. The order of elements does not matter, so the same
            // values in different places hash alike, and pairs of equal values cancel out.
            int hash = 0;
            for (int j = 0; j < ColumnCount; j++)
            {
                for (int i = 0; i < RowCount; i++)
                {
                    var val = GetValue(i, j);
                    hash ^= val.GetHashCode();
                }
            }
            return hash;
        }
        #endregion

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        static internal BE<T1> WH<A, T1>(ref Matrix<T> a,
    ref Matrix<A> b,
    ref Matrix<T1> c)
        {
            // A supplied destination must be writable before it is used.
            if (c != null)
                c.EnsureWritable();
            var rowIndex0 = a.RowIndex;
            var rowIndex1 = b.RowIndex;
            BE<T1> metaData;
            // When both operands share the same row index instance, no alignment is needed.
            if (ReferenceEquals(rowIndex0, rowIndex1))
                metaData = a.metaData.O<T1>();
            else if (rowIndex0 != null && rowIndex1 != null)
            {
                int[] i0, i1;
                // Different row indexes are merged with an outer join. i0 and i1 map each joined
                // position to a source row.
                var rowIndexJoin = rowIndex0.JoinWith(rowIndex1,
                    Extreme.Collections.JoinType.Outer, out i0, out i1);
                // Operands whose index differs from the join are re-indexed to the joined rows.
                // This is why a and b are passed by ref.
                if (!ReferenceEquals(rowIndexJoin, rowIndex0))
                    a = a.WH(i0, null);
                if (!ReferenceEquals(rowIndexJoin, rowIndex1))
                    b = b.WH(i1, null);
                metaData = a.metaData.O<T1>().EB(rowIndexJoin);
            }
            else if (rowIndex0 == null)
                metaData = b.metaData.O<T1>();
            else
                metaData = a.metaData.O<T1>();
            // The same alignment is repeated for the column indexes. The rowIndex variables are
            // reused to hold column indexes.
            rowIndex0 = a.ColumnIndex;
            rowIndex1 = b.ColumnIndex;
            // When both operands share the same column index, that index is applied directly to
            // the metadata.
            if (ReferenceEquals(rowIndex0, rowIndex1))
                metaData = metaData.FB(rowIndex0);
            else if (rowIndex0 != null && rowIndex1 != null)
            {
                int[] i0, i1;
                var rowIndexJoin = rowIndex0.JoinWith(rowIndex1,
                    Extreme.Collections.JoinType.Outer, out i0, out i1);
                // Re-indexes only the columns, leaving the row alignment from the first pass
                // unchanged.
                if (!ReferenceEquals(rowIndexJoin, rowIndex0))
                    a = a.WH(null, i0);
                if (!ReferenceEquals(rowIndexJoin, rowIndex1))
                    b = b.WH(null, i1);
                metaData = metaData.FB(rowIndexJoin);
            }
            else if (rowIndex0 == null)
                metaData = metaData.FB(b.ColumnIndex);
            else
                metaData = metaData.FB(a.ColumnIndex);
            return metaData;
        }
    }
}
