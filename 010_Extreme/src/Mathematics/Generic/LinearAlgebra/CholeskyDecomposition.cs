using System;
using System.Collections.ObjectModel;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.LinearAlgebra {
    /// <summary>
    /// Represents a Cholesky factorization of a matrix.
    /// </summary>
    /// <remarks>
    /// <para>The Cholesky factorization is applicable to symmetric positive definite matrices. It factors a matrix
    /// <m>M</m> as <m>M = L L^*</m>, where <m>L</m> is a nonsingular, lower-triangular matrix with non-negative
    /// real diagonal elements.</para>
    /// </remarks>
    public abstract class CholeskyDecomposition<T> : Decomposition<T> {

        /// <summary>
        /// Initializes a new instance of the <see cref="CholeskyDecomposition{T}"/> class, given a matrix to decompose.
        /// </summary>
        /// <param name="matrix">An instance of the <see cref="Matrix{T}"/> class that specifies the
        /// matrix to decompose.</param>
        /// <param name="overwrite">If <c>true</c>, the <paramref name="matrix"/> is overwritten with 
        /// its decomposition. if <c>false</c>, the original matrix is preserved.</param>
        protected CholeskyDecomposition(Matrix<T> matrix,
            bool overwrite)
            : base(matrix, overwrite) { }

        #region Decompose methods and related properties
        /// <summary>
        /// Decomposes the matrix.
        /// </summary>
        public sealed override void Decompose() {
            // TryDecompose returns false only when a pivot is negative, so a semidefinite matrix
            // with a zero pivot does not throw here; it is marked singular instead and the failure
            // surfaces later in the solve and inverse methods.
            if (!TryDecompose())
                throw new MatrixNotPositiveDefiniteException();
        }

        /// <summary>
        /// Decomposes the matrix.
        /// </summary>
        /// <returns>Returns <c>true</c> if the matrix was decomposed; otherwise, returns <c>false</c>.</returns>
        public virtual bool TryDecompose() {
            // Decomposing once is enough; every getter below calls Decompose, so this early return
            // keeps repeated property reads cheap.
            if (Done)
                return true;

            // The norm is taken before any overwrite, because with Overwrite set the loop writes
            // the factor into BaseMatrix itself.
            T norm = BaseMatrix.OneNorm();
            Matrix<T> L = BaseMatrix;
            if (!Overwrite)
                L = L.Clone();

            // Only the lower triangle is read and written, so the upper triangle of the input is
            // never consulted; the matrix is assumed symmetric.
            int n = L.RowCount;

            // Fill in each column, starting from the left
            for (int c = 0; c < n; c++) {
                // The sum is smaller in each column
                var sum = L.GetColumn(c, c, n - 1);

                // Each earlier column j is scaled by the conjugate of L[c, j] and subtracted from rows
                // c..n-1 of column c. When the loop ends, sum[0] holds A[c,c] minus the sum of |L[c,j]|^2, and
                // the entries below it hold the numerators for L[i,c].
                for (int j = 0; j < c; j++) {
                    sum.AddScaledInPlace(Operations<T>.Negate(Operations<T>.Conjugate(L[c, j])),
                        L.GetColumn(j, c, n - 1));
                }

                // A negative pivot means the matrix is not positive definite. For [[1,2],[2,1]],
                // column 1 gives the pivot 1 - 2*2 = -3.
                var pivot = sum[0];
                if (Operations<T>.Sign(pivot) < 0)
                    return false;

                var elt = Operations<T>.Sqrt(pivot);
                // A zero pivot is not divided by. The column stays unscaled and the decomposition
                // is marked singular, so the rank, and the solves that check IsSingular, can still
                // see it.
                if (Operations<T>.Sign(elt) > 0) {
                    // The column is scaled by 1/sqrt(pivot). For [[4,2],[2,5]], column 0 becomes
                    // [2,1], and column 1 gets the pivot 5 - 1 = 4, so its diagonal is 2.
                    sum.MultiplyInPlace(Operations<T>.Reciprocal(elt));
                }
                else {
                    SetSingular();
                }
            }

            // Only the lower triangle is kept, which discards whatever the upper triangle of the
            // working matrix still holds.
            LowerTriangularFactor = TriangularMatrix<T>.ExtractLowerTriangle(L.AsDenseMatrix());
            UpperTriangularFactor = this.L.ConjugateTranspose();
            // Cholesky does no pivoting, so the permutation is the identity; it is stored only so
            // the solve code can share its shape with pivoting decompositions.
            Permutation = new Permutation(BaseMatrix.RowCount);

            Done = true;
            return true;
        }
        #endregion

        #region Public methods
        #region Matrices
        /// <summary>
        /// Gets the upper
        /// triangular factor of the decomposition.
        /// </summary>
        /// <value>An instance of the <see cref="TriangularMatrix{T}"/> class that holds
        /// the upper triangular decomposition factor <m>U</m>.</value>
        public Matrix<T> UpperTriangularFactor {
            // The getter forces the decomposition, so reading a factor can throw
            // MatrixNotPositiveDefiniteException.
            get {
                Decompose();
                return U;
            }
            protected set {
                U = value;
            }
        }

        /// <summary>
        /// Gets the lower
        /// triangular factor of the decomposition.
        /// </summary>
        /// <value>An instance of the <see cref="TriangularMatrix{T}"/> class that holds
        /// the lower triangular decomposition factor <m>L</m>.</value>
        public Matrix<T> LowerTriangularFactor {
            get {
                Decompose();
                return L;
            }
            protected set {
                L = value;
            }
        }

        Matrix<T> L;
        Matrix<T> U;
        #endregion

        #region Other properties
        /// <summary>
        /// Gets the <see cref="Permutation"/> of the decomposition.
        /// </summary>
        /// <value>An instance of the <see cref="Permutation"/> class.</value>
        public Permutation Permutation {
            get {
                // The permutation is assigned only at the end of a successful decomposition, so
                // null means it has not been run yet.
                if (permutation == null)
                    Decompose();
                return permutation;
            }
            protected set {
                permutation = value;
            }
        }

        Permutation permutation;
        #endregion

        #region Solving for a right hand side
        /// <summary>
        /// Solves the specified linear system of equations.
        /// </summary>
        /// <param name="operation">An operation to apply to the matrix, if required.</param>
        /// <param name="rightHandSide">A vector containing the right-hand side <m>\vec{b}</m> of the equation.</param>
        /// <param name="result">A vector that will hold the solution <m>\vec{x}</m> of the equation.</param>
        /// <returns>The vector containing the solution.</returns>
        /// <exception cref="ArgumentNullException">Argument is <see langword="null"/>.</exception>
        /// <exception cref="DimensionMismatchException">The dimensions of the arguments does not match.</exception>
        /// <exception cref="MatrixSingularException">The matrix is singular.</exception>
        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide,
            Vector<T> result) {

            if (rightHandSide == null)
                throw new ArgumentNullException("rightHandSide");
            if (BaseMatrix.ColumnCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide",
                    DimensionType.Column);

            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();

            // The right-hand side is copied first, because both triangular solves below overwrite
            // result in place.
            result = rightHandSide.CopyToOrClone(result,
                CloningMethod.AllElementsWritable);

            result.Permute(Permutation, false);

            var L = this.L;
            // A = L L^*, so the solve is L y = b followed by L^* x = y, in that order.
            result = L.SolveInto(TransposeOperation.None, result, result);
            result = L.SolveInto(TransposeOperation.ConjugateTranspose, result, result);
            result.Permute(Permutation, true);

            return result;
        }

        /// <summary>
        /// Solves the specified triangular linear system.
        /// </summary>
        /// <param name="operation">An operation to apply to this matrix, if required.</param>
        /// <param name="rightHandSide">A matrix containing the right-hand side <m>B</m>.</param>
        /// <param name="result">A matrix that will hold the solution <m>X</m>.</param>
        /// <returns>A matrix containing the result.</returns>
        /// <exception cref="ArgumentNullException">Argument is <see langword="null"/>.</exception>
        /// <exception cref="DimensionMismatchException">The dimensions of the arguments does not match.</exception>
        /// <exception cref="MatrixSingularException">The matrix is singular.</exception>
        public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide,
            Matrix<T> result) {
            if (rightHandSide == null)
                throw new ArgumentNullException("rightHandSide");
            if (BaseMatrix.ColumnCount != rightHandSide.RowCount)
                throw new DimensionMismatchException(DimensionType.Row, "rightHandSide",
                    DimensionType.Column);

            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();

            result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);
            // The return value is not used; the rows of result are permuted in place before the
            // solves.
            var B = result.PermuteRows(Permutation);
            var L = this.L;
            result = L.SolveInto(TransposeOperation.None, result, result);
            result = L.SolveInto(TransposeOperation.ConjugateTranspose, result, result);
            // The inverse permutation is applied to undo the row permutation made before the
            // solves.
            result.PermuteRows(Permutation.GetInverse());

            return result;
        }
        #endregion

        #region Computations on the Matrix
        /// <summary>
        /// Gets the determinant of the decomposed matrix.
        /// </summary>
        public override T GetDeterminant() {
            // det(A) = det(L) * det(L^*). For the 2 by 2 example the diagonal of L is 2, 2, so the
            // result is (2*2)^2 = 16.
            var d = LowerTriangularFactor.GetDeterminant();
            return Operations<T>.Multiply(d, d);
        }

        /// <summary>
        /// Gets the inverse of the decomposed matrix.
        /// </summary>
        /// <param name="overwrite">Specifies whether or not to overwrite the existing decomposition</param>
        public override Matrix<T> GetInverse(bool overwrite) {
            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();

            var linv = L.GetInverse(overwrite);
            // With the inverse of L, the outer product builds inv(L)^* times inv(L), which equals
            // inv(A) and is symmetric (Hermitian for complex elements, where ^* conjugates).
            return Operations<T>.IsReal ? SymmetricMatrix<T>.FromOuterProduct(linv) : linv.ConjugateTranspose() * linv;
        }

        /// <summary>
        /// Estimates the condition number of the matrix.
        /// </summary>
        public override T EstimateConditionNumber() {
            Decompose();
            // The condition number of L is squared because A = L L^*; for example, 10 becomes 100.
            return Operations<T>.Pow(L.EstimateConditionNumber(), 2);
        }

        /// <summary>
        /// Gets the rank of the decomposed matrix to the specified tolerance.
        /// </summary>
        /// <param name="tolerance">The decomposition is considered zero if
        /// a diagonal element falls within this absolute tolerance.</param>
        /// <returns>The number of elements of the primary diagaonal that are larger than
        /// <paramref name="tolerance"/> in absolute value.</returns>
        /// <remarks>If <paramref name="tolerance"/> is negative,
        /// the tolerance is set to an appropriate value, based on the floating point precision
        /// and the norm of the matrix.</remarks>
        public override int Rank(T tolerance) {
            Decompose();
            // A negative tolerance is replaced by epsilon times max(rows, cols) times the
            // one-norm. Because the comparison below uses >=, a tolerance of zero counts every
            // diagonal element, zeros included.
            if (Operations<T>.Sign(tolerance) < 0)
                tolerance
                    = Operations<T>.Multiply(
                        Operations<T>.Multiply(
                        Operations<T>.Epsilon,
                        Operations<T>.FromInt32(
                            Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount))),
                        BaseMatrix.OneNorm());

            var diag = L.GetDiagonal(0);
            int rank = 0;

            // Count the diagonal elements that are not below the tolerance
            for (int i = 0; i < diag.Length; i++) {
                if (Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(diag[i]), tolerance))
                    rank++;
            }
            return rank;
        }
        #endregion

        #region Factors
        ReadOnlyCollection<Matrix<T>> factors;
        /// <summary>
        /// Gets the decomposition factors.
        /// </summary>
        public override ReadOnlyCollection<Matrix<T>> Factors {
            get {
                Decompose();
                if (factors == null) {
                    // The factors are built once and cached, ordered as L then its transpose, so
                    // that multiplying them in order gives the matrix.
                    var fa = new Matrix<T>[] { LowerTriangularFactor, LowerTriangularFactor.Transpose() };
                    factors = new ReadOnlyCollection<Matrix<T>>(fa);
                }
                return factors;
            }
        }
        #endregion
        #endregion
    }
}
