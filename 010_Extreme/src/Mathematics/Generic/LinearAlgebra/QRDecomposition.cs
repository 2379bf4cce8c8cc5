using Extreme.Mathematics.LinearAlgebra;
using System;
using System.Collections.ObjectModel;
using System.Security.Permissions;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    /// <summary>
    /// Represents a <i>QR</i> factorization of a matrix.
    /// </summary>
    public class QRDecomposition<T> : Decomposition<T>
    {
        /// <summary>
        /// The orthogonal factor Q. The solves below read this field directly, after Decompose.
        /// </summary>
        private Matrix<T> q;
        private Matrix<T> r;
        /// <summary>
        /// R with only its leading square block kept. It is used for the triangular solves.
        /// </summary>
        private Matrix<T> trimmedR;
        /// <summary>
        /// The setting is only stored here. Nothing in this class reads it.
        /// </summary>
        private bool usePivoting;
        private Permutation perm;
        private ReadOnlyCollection<Matrix<T>> factors;

        /// <summary>
        /// Protected constructor.
        /// </summary>
        /// <param name="matrix">The matrix to decompose.</param>
        /// <param name="overwrite">If true, the original matrix can be (but is not guaranteed to be) 
        /// overwritten by the decomposition.</param>
        protected QRDecomposition(Matrix<T> matrix, bool overwrite)
            : base(matrix, overwrite)
        {
            // The base constructor has already run with matrix, so this check follows it.
            if (Object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }
        }

        /// <summary>
        /// Wraps factors that were already computed, so no factorization runs.
        /// </summary>
        internal static QRDecomposition<T> Create(
            Matrix<T> matrix,
            bool overwrite,
            Matrix<T> q, Matrix<T> r,
            Permutation piv)
        {
            var qr = new QRDecomposition<T>(matrix, overwrite);
            qr.OrthogonalFactor = q;
            qr.UpperTriangularFactor = r;
            // For a tall R with m > n, only the leading n x n block is triangular with a nonzero
            // diagonal. The rows below it are dropped for solving.
            if (r.RowCount > r.ColumnCount)
            {
                // For example, a 5x3 R gives its 3x3 block at rows 0 to 2 and columns 0 to 2.
                qr.TrimmedUpperTriangularFactor = r.GetSubmatrix(0, r.ColumnCount - 1, 0, r.ColumnCount - 1);
            }
            else
            {
                qr.TrimmedUpperTriangularFactor = r;
            }
            // piv may be null. The solve and determinant methods then fail when they use the
            // permutation.
            qr.ColumnPermutation = piv;
            // This must follow the setters, so that Decompose does not recompute.
            qr.Done = true;
            return qr;
        }

        /// <summary>
        /// Multiplies the orthogonal factor Q with a vector.
        /// </summary>
        /// <param name="vector">The vector to multiply by Q.</param>
        /// <returns>The result of the multiplication.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The length of the vector does not match the
        /// dimension of the decomposed matrix.</exception>
        /// <seealso cref="OrthogonalFactor"/>
        [Obsolete("Use the Multiply method of the OrthogonalFactor property instead.")]
        public DenseVector<T> ApplyQ(DenseVector<T> vector)
        {
            return ApplyQ(TransposeOperation.None, vector);
        }

        /// <summary>
        /// Multiplies the orthogonal factor Q with a vector.
        /// </summary>
        /// <param name="vector">The vector to multiply by Q.</param>
        /// <param name="operation">Transpose operation.</param>
        /// <returns>The result of the multiplication.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The length of the vector does not match the
        /// dimension of the decomposed matrix.</exception>
        /// <seealso cref="OrthogonalFactor"/>
        [Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
        public DenseVector<T> ApplyQ(TransposeOperation operation, DenseVector<T> vector)
        {
            if (Object.ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }
            // A vector longer than min(rows, columns) passes this check.
            if (vector.Length < Math.Min(BaseMatrix.ColumnCount, BaseMatrix.RowCount))
            {
                throw Vector<T>.CreateVectorTooShortException("vector");
            }
            Decompose();
            // Q is orthogonal, so solving with Q^H equals multiplying by Q. The XOR turns the
            // requested operation into that solve. The vector is overwritten.
            var result = OrthogonalFactor.SolveInto(operation ^ TransposeOperation.ConjugateTranspose, vector, vector).AsDenseVector();
            return result;
        }

        /// <summary>
        /// Multiplies the orthogonal factor Q with a matrix.
        /// </summary>
        /// <param name="matrix">The matrix to multiply by Q.</param>
        /// <returns>The result of the multiplication.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The dimensions of the two matrices to multiply are not compatible.</exception>
        [Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
        public DenseMatrix<T> ApplyQ(DenseMatrix<T> matrix)
        {
            return ApplyQ(MatrixOperationSide.Left, TransposeOperation.None, matrix);
        }

        /// <summary>
        /// Multiplies the orthogonal factor Q with a matrix.
        /// </summary>
        /// <param name="matrix">The matrix to multiply by Q.</param>
        /// <param name="operation">Transpose operation.</param>
        /// <param name="side">Side on which to multiply.</param>
        /// <returns>The result of the multiplication.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The dimensions of the two matrices to multiply are not compatible.</exception>
        [Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
        public virtual DenseMatrix<T> ApplyQ(MatrixOperationSide side, TransposeOperation operation, DenseMatrix<T> matrix)
        {
            if (Object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }
            Decompose();
            DenseMatrix<T> result;
            // On the left, the rows of the matrix must match Q's dimension.
            if (side == MatrixOperationSide.Left)
            {
                if (matrix.RowCount != BaseMatrix.RowCount)
                {
                    throw new DimensionMismatchException("matrix");
                }
                // The input matrix is overwritten with the product.
                result = OrthogonalFactor.SolveInto(operation ^ TransposeOperation.ConjugateTranspose, matrix, matrix).AsDenseMatrix();
            }
            else
            {
                if (matrix.ColumnCount != BaseMatrix.RowCount)
                {
                    throw new DimensionMismatchException(DimensionType.Column,
                        "matrix",
                        DimensionType.Row);
                }
                // Multiplying on the right is done as (Q^H-op * M^H)^H, so the same left solve can
                // be used.
                var cm = matrix.ConjugateTranspose();
                // The result is transposed back to the shape of the input matrix.
                result = OrthogonalFactor.SolveInto(operation, cm, cm).ConjugateTranspose().AsDenseMatrix();
            }
            return result;
        }

        /// <summary>
        /// Multiplies the orthogonal factor Q with a matrix.
        /// </summary>
        /// <param name="matrix">The matrix to multiply by Q.</param>
        /// <param name="operation">Transpose operation.</param>
        /// <returns>The result of the multiplication.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The dimensions of the two matrices to multiply are not compatible.</exception>
        [Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
        public DenseMatrix<T> ApplyQ(TransposeOperation operation, DenseMatrix<T> matrix)
        {
            return ApplyQ(MatrixOperationSide.Left, operation, matrix);
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use column pivoting.
        /// </summary>
        /// <value><c>true</c> if column pivoting is used; otherwise, <c>false</c>.</value>
        public bool UseColumnPivoting
        {
            get { return usePivoting; }
            set { usePivoting = value; }
        }

        /// <summary>
        /// Gets the column permutation matrix, P.
        /// </summary>
        /// <value>The column permutation.</value>
        public Permutation ColumnPermutation
        {
            get
            {
                Decompose();
                return perm;
            }
            protected set { perm = value; }
        }

        /// <summary>
        /// Gets the upper-triangular matrix, R.
        /// </summary>
        /// <value>The upper-triangular matrix.</value>
        public Matrix<T> UpperTriangularFactor
        {
            get
            {
                Decompose();
                return r;
            }
            protected set { r = value; }
        }

        /// <summary>
        /// Gets the upper-triangular matrix, R. If the left matrix <see cref="OrthogonalFactor" /> has more rows than
        /// columns, the matrix R is trimmed so that the diagonal is square and lower entries in the result are removed.
        /// </summary>
        /// <value>The trimmed upper-triangular matrix.</value>
        public Matrix<T> TrimmedUpperTriangularFactor
        {
            get
            {
                Decompose();
                return trimmedR;
            }
            protected set { trimmedR = value; }
        }

        /// <summary>
        /// Gets the orthogonal matrix, Q, of the QR factorization.
        /// </summary>
        /// <value>The left matrix.</value>
        public Matrix<T> OrthogonalFactor
        {
            get
            {
                Decompose();
                return q;
            }
            protected set { q = value; }
        }

        /// <summary>
        /// Solves a linear equation system for a specified vector of right-hand side values.
        /// </summary>
        /// <param name="operation">The transform operation.</param>
        /// <param name="rightHandSide">The vector of right-hand side values.</param>
        /// <param name="result">Result vector.</param>
        /// <returns>The solution vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The length of the right hand side vector does not
        /// match the dimension of the matrix.</exception>
        /// <seealso cref="IsSingular"/>
        public override Vector<T> SolveInto(
            TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            CheckDisposed();
            CheckRightHandSide(rightHandSide);
            if (BaseMatrix.RowCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            }
            Decompose();

            // Without the transpose flag, A*P = Q*R gives x = P * R^-1 * Q^H * b.
            if ((operation & TransposeOperation.Transpose) == 0)
            {
                // Solving with Q writes into result and leaves the right-hand side unchanged.
                result = q.SolveInto(operation, rightHandSide, result);
                // The trimmed R is used, so a tall system gives a least-squares sized result.
                result = trimmedR.SolveInto(operation, result, result);
                // The inverse column permutation is applied in place.
                perm.ApplyInverse(result);
                return result;
            }
            else
            {
                // We cannot overwrite the right hand side, because the permutation is
                // not orthogonal.
                result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);
                // For the transpose, the order reverses: permute, solve with R^T, then with Q^T.
                perm.Apply(result);
                // The returned reference is result itself.
                var tempVec = trimmedR.SolveInto(operation, result, result);
                return q.SolveInto(operation, result, result);
            }
        }

        /// <summary>
        /// Solves a linear equation system for a specified matrix of right-hand side values.
        /// </summary>
        /// <param name="operation">The transform operation.</param>
        /// <param name="rightHandSide">The matrix of right-hand side values.</param>
        /// <param name="result">Result matrix.</param>
        /// <returns>The solution matrix.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The length of the right hand side vector does not
        /// match the dimension of the matrix.</exception>
        /// <seealso cref="IsSingular"/>
        public override Matrix<T> SolveInto(
            TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
        {
            CheckDisposed();
            CheckRightHandSide(rightHandSide);
            if (BaseMatrix.RowCount != rightHandSide.RowCount)
            {
                throw new DimensionMismatchException("rightHandSide");
            }
            Decompose();

            if ((operation & TransposeOperation.Transpose) == 0)
            {
                // Same order as the vector overload: Q, then R, then the inverse column
                // permutation.
                result = q.SolveInto(operation, rightHandSide, result);
                result = trimmedR.SolveInto(operation, result, result);
                // Permuted in place, so result is returned as it is.
                result.PermuteRows(perm.GetInverse());
            }
            else
            {
                // We cannot overwrite the right hand side, because the permutation is
                // not orthogonal.
                result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);
                // For the transpose, the rows are permuted before the triangular solve with R.
                var rhs1 = result.PermuteRows(perm);
                var m2 = trimmedR.SolveInto(operation, result, result);
                // The transpose branch returns the solve with Q directly.
                return q.SolveInto(operation, result, result);
            }
            return result;
        }

        /// <summary>
        /// Gets the inverse of the decomposed matrix.
        /// </summary>
        /// <param name="overwrite">Not valid for the LQ factorization.</param>
        /// <returns>The inverse of the decomposed matrix.</returns>
        /// <exception cref="DimensionMismatchException">The matrix is not an invertible square matrix.</exception>
        /// <exception cref="MatrixSingularException">The matrix is singular.</exception>
        public override Matrix<T> GetInverse(bool overwrite)
        {
            CheckDisposed();
            // overwrite is ignored. The identity is passed as a separate matrix that may be
            // overwritten, because it is a temporary.
            return Solve(DenseMatrix<T>.GetIdentity(BaseMatrix.RowCount), true);
        }

        /// <summary>
        /// Estimates the 1-norm condition number of the upper-triangular factor.
        /// </summary>
        /// <returns>
        /// The estimated condition number of the matrix.
        /// </returns>
        public override T EstimateConditionNumber()
        {
            // This only estimates R's condition. Q is orthogonal and keeps 2-norms, so cond2(A) =
            // cond2(R).
            return UpperTriangularFactor.EstimateConditionNumber();
        }

        /// <summary>
        /// Gets the rank of the matrix, given a tolerance for regarding values as zero.
        /// </summary>
        /// <param name="tolerance">
        /// The estimated number of correct decimal digits in the matrix elements;
        /// use a negative value to let the method calculate a suitable tolerance.
        /// </param>
        /// <returns>
        /// The rank of the matrix.
        /// </returns>
        public override int Rank(T tolerance)
        {
            Decompose();
            // A negative tolerance asks for the default: epsilon * max(rows, columns) * ||R||_1.
            if (Operations<T>.Sign(tolerance) < 0)
            {
                tolerance = Operations<T>.Multiply(
                    Operations<T>.Multiply(
                        Operations<T>.Epsilon,
                        Operations<T>.FromInt32(Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount))),
                    UpperTriangularFactor.OneNorm());
            }

            // This reads the field directly. Decompose has already run above.
            var d = this.r.GetDiagonal(0);
            int rank = 0;
            for (int i = 0; i < d.Length; i++)
            {
                // A diagonal entry exactly equal to the tolerance counts toward the rank.
                if (Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(d[i]), tolerance))
                {
                    rank++;
                }
            }
            return rank;
        }

        /// <summary>
        /// Computes a least squares solution to an equation system with more rows
        /// than columns.
        /// </summary>
        /// <param name="rightHandSide">The right hand side of the equation system.</param>
        /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The length of the right hand side vector
        /// does not match the number of rows of the coefficient matrix.</exception>
        /// <returns>The least squares solution vector.</returns>
        public DenseVector<T> LeastSquaresSolve(Vector<T> rightHandSide)
        {
            CheckRightHandSide(rightHandSide);
            if (rightHandSide.Length != BaseMatrix.RowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "rightHandSide", DimensionType.Row);
            }
            // ToDenseVector copies the input, so overwriting that copy leaves the caller's vector
            // unchanged.
            return LeastSquaresSolve(rightHandSide.ToDenseVector(), true);
        }

        /// <summary>
        /// Computes a least squares solution to an equation system with more rows
        /// than columns.
        /// </summary>
        /// <param name="rightHandSide">The right hand side of the equation system.</param>
        /// <param name="overwrite">Specifies whether to overwrite the right hand side
        /// with the result.</param>
        /// <returns>
        /// The least squares solution vector.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The length of the right hand side vector
        /// does not match the number of rows of the coefficient matrix.</exception>
        public DenseVector<T> LeastSquaresSolve(DenseVector<T> rightHandSide, bool overwrite)
        {
            CheckRightHandSide(rightHandSide);
            if (rightHandSide.Length != BaseMatrix.RowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "rightHandSide", DimensionType.Row);
            }

            // The factors must exist before q and trimmedR are used directly.
            Decompose();
            var result = rightHandSide;
            if (!overwrite)
            {
                // A copy is made so the caller's vector survives the in-place solves.
                result = (DenseVector<T>)rightHandSide.Clone();
            }
            // Multiply right-hand side with Q^T. Stored in result, only the first n elements are
            // relevant. The rest are more or less discarded.
            q.Solve(result, true);
            // Only the first n = ColumnCount entries of Q^T*b enter the triangular solve. The
            // remaining m-n entries make up the residual.
            result = trimmedR.Solve((DenseVector<T>)result.GetSubvector(0, BaseMatrix.ColumnCount - 1), true).AsDenseVector();
            // The column pivoting is undone, so the entries follow the original column order.
            perm.ApplyInverse(result);

            return result;
        }

        /// <summary>
        /// Gets an array containing custom factors.
        /// </summary>
        /// <value>
        /// An array containing the factors.
        /// </value>
        public override ReadOnlyCollection<Matrix<T>> Factors
        {
            get
            {
                // The factors must exist before the collection is built.
                Decompose();
                if (Object.ReferenceEquals(factors, null))
                {
                    // The collection holds Q and the full, untrimmed R.
                    factors = new ReadOnlyCollection<Matrix<T>>(new Matrix<T>[] {
                        OrthogonalFactor,
                        UpperTriangularFactor
                        });
                }

                return factors;
            }
        }

        /// <summary>
        /// Gets the determinant of the decomposed matrix. This is equal to the determinant 
        /// of the upper-triangular matrix R.
        /// </summary>
        /// <returns>The determinant.</returns>
        public override T GetDeterminant()
        {
            // det(A) = det(Q) * det(R) * sign(P), and det(Q) is taken as 1 here. For a non-square
            // A, r.GetDeterminant decides what happens.
            Decompose();
            var det = r.GetDeterminant();
            // An odd column permutation flips the sign.
            if (perm.IsEven) return det;
            else return Operations<T>.Negate(det);
        }
    }
}
