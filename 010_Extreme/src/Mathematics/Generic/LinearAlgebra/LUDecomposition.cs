using Extreme.Mathematics.LinearAlgebra;
using System;
using System.Collections.ObjectModel;
using System.Text;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents an LU decomposition of a matrix.
    /// </summary>
    public class LUDecomposition<T> : Decomposition<T>
    {
        /// <summary>
        /// Row permutation P and column permutation Q. They come from Create or from Decompose.
        /// </summary>
        private Permutation p, q;
        private Matrix<T> l, u;
        /// <summary>
        /// This collection is built on first access to Factors and then kept.
        /// </summary>
        private ReadOnlyCollection<Matrix<T>> factors;

        /// <summary>
        /// Initializes a new instance of the <see cref="LUDecomposition&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="matrix">The matrix to decompose.</param>
        /// <param name="overwriteBaseMatrix">A value indicating whether the decomposition should
        /// be stored in <paramref name="matrix"/>.</param>
        protected internal LUDecomposition(Matrix<T> matrix, bool overwriteBaseMatrix)
            : base(matrix, overwriteBaseMatrix)
        {
        }

        /// <summary>
        /// Wraps factors that were already computed. Marking the decomposition Done keeps Decompose
        /// from recomputing them.
        /// </summary>
        internal static LUDecomposition<T> Create(
            Matrix<T> matrix,
            bool overwriteBaseMatrix,
            Permutation rowPermutation,
            Matrix<T> lowerTriangularFactor,
            Matrix<T> upperTriangularFactor,
            Permutation columnPermutation)
        {
            // A missing permutation becomes the identity of the matching size. The factors are
            // stored as given, even when null.
            var lu = new LUDecomposition<T>(matrix, overwriteBaseMatrix) {
                RowPermutation = rowPermutation ?? new Permutation(matrix.RowCount),
                LowerTriangularFactor = lowerTriangularFactor,
                UpperTriangularFactor = upperTriangularFactor,
                ColumnPermutation = columnPermutation ?? new Permutation(matrix.ColumnCount)
            };
            // This must follow the property setters. After it, the getters return the stored
            // factors without factoring.
            lu.Done = true;
            return lu;
        }

        /// <summary>
        /// Gets the upper-triangular factor, U.
        /// </summary>
        /// <value>The upper-triangular factor.</value>
        public Matrix<T> UpperTriangularFactor
        {
            get
            {
                // The factors are computed on first access.
                Decompose();
                return u;
            }
            protected set { u = value; }
        }

        /// <summary>
        /// Gets the lower-triangular factor, L.
        /// </summary>
        /// <value>The lower-triangular factor.</value>
        public Matrix<T> LowerTriangularFactor
        {
            get
            {
                Decompose();
                return l;
            }
            protected set { l = value; }
        }

        /// <summary>
        /// Gets the row permutation matrix.
        /// </summary>
        /// <value>The row permutation matrix.</value>
        public Permutation RowPermutation
        {
            get
            {
                Decompose();
                return p;
            }
            protected set { p = value; }
        }

        /// <summary>
        /// Gets the column permutation matrix.
        /// </summary>
        /// <value>The column permutation matrix.</value>
        public Permutation ColumnPermutation
        {
            get
            {
                Decompose();
                return q;
            }
            protected set { q = value; }
        }

        /// <summary>
        /// Applies the permutation of the row vector to this LU decomposition, i.e.
        /// multiply the vector by <strong>P</strong>.
        /// </summary>
        /// <param name="vector">The vector to premultiply by the permutation.</param>
        /// <returns>The premultiplied vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="vector"/>
        /// does not match the row dimension of the LU decomposition.
        /// </exception>
        [Obsolete("Use RowPermutation.Apply instead.")]
        public Vector<T> ApplyP(Vector<T> vector)
        {
            // A vector longer than RowCount passes this check. Only a vector that is too short is
            // rejected.
            if (Object.ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }
            if (BaseMatrix.RowCount > vector.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);
            }
            // The caller's vector is copied, not permuted in place.
            return ApplyP(vector, false);
        }

        /// <summary>
        /// Applies the permutation of the row vector to this LU decomposition, i.e.
        /// multiply the vector by <strong>P</strong>.
        /// </summary>
        /// <param name="vector">The vector to premultiply by the permutation.</param>
        /// <param name="overwrite">A value indicating whether to overwrite <paramref name="vector"/>
        /// with the result or store the result in a new array.</param>
        /// <returns>The premultiplied vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="vector"/>
        /// does not match the row dimension of the LU decomposition.
        /// </exception>
        [Obsolete("Use RowPermutation.Apply instead.")]
        public Vector<T> ApplyP(Vector<T> vector, bool overwrite)
        {
            if (Object.ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }
            if (BaseMatrix.RowCount > vector.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);
            }
            // The permutation must exist before it is applied.
            Decompose();
            if (!overwrite)
            {
                // The copy is dense, so a read-only input can still be permuted.
                vector = vector.ToDenseVector();
            }

            // Applied in place, to the caller's vector when overwrite is true.
            RowPermutation.Apply(vector);

            return vector;
        }

        /// <summary>
        /// Applies the permutation of the row vector to this LU decomposition, i.e.
        /// multiply the matrix by <strong>P</strong>.
        /// </summary>
        /// <param name="matrix">The matrix to premultiply by the permutation.</param>
        /// <returns>The premultiplied matrix.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="matrix"/>
        /// does not match the row dimension of the LU decomposition.
        /// </exception>
        [Obsolete("Use RowPermutation.Apply instead.")]
        public DenseMatrix<T> ApplyP(Matrix<T> matrix)
        {
            if (Object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }
            if (BaseMatrix.RowCount > matrix.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
            }
            // ToDenseMatrix gives a separate copy, so overwriting it below leaves the caller's
            // matrix unchanged.
            Decompose();
            return ApplyP(matrix.ToDenseMatrix(), true);
        }

        /// <summary>
        /// Applies the permutation of the row vector to this LU decomposition, i.e.
        /// multiply the matrix by <strong>P</strong>.
        /// </summary>
        /// <param name="matrix">The matrix to premultiply by the permutation.</param>
        /// <param name="overwrite">A value indicating whether to overwrite <paramref name="matrix"/>
        /// with the result or store the result in a new array.</param>
        /// <returns>The premultiplied matrix.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is <strong>null</strong>.</exception>
        /// <exception cref="DimensionMismatchException">The length of <paramref name="matrix"/>
        /// does not match the row dimension of the LU decomposition.
        /// </exception>
        [Obsolete("Use RowPermutation.Apply instead.")]
        public DenseMatrix<T> ApplyP(DenseMatrix<T> matrix, bool overwrite)
        {
            if (Object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }
            if (BaseMatrix.RowCount > matrix.RowCount)
            {
                throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);
            }
            if (!overwrite)
            {
                matrix = matrix.ToDenseMatrix();
            }
            // The rows are permuted in place, and the matrix itself is returned.
            var m = matrix.PermuteRows(RowPermutation);
            return matrix;
        }

        /// <summary>
        /// Solves a linear equation system for a specified vector of right-hand side values.
        /// </summary>
        /// <param name="operation">The transform operation.</param>
        /// <param name="rightHandSide">The vector of right-hand side values.</param>
        /// <param name="result">Result vector.</param>
        /// <returns>The solution vector.</returns>
        /// <exception cref="DimensionMismatchException"><paramref name="rightHandSide"/> does not have
        /// the same length as the row dimension of the decomposed matrix. </exception>
        /// <exception cref="MatrixSingularException">The matrix is singular.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is <strong>null</strong>.</exception>
        public override Vector<T> SolveInto(
            TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            CheckDisposed();
            CheckRightHandSide(rightHandSide);
            // The system is square in rows, so the right-hand side must match the row count
            // exactly.
            if (BaseMatrix.RowCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            }
            // The factorization must exist before the singularity test can read it.
            Decompose();
            // This checks before any substitution, so a singular matrix never reaches the
            // triangular solves.
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            // The right-hand side is copied into result or a clone, so the solves below work in
            // place without changing the input.
            result = rightHandSide.CopyToOrClone(
                result, CloningMethod.AllElementsWritable);
            if ((operation & TransposeOperation.Transpose) == 0)
            {
                // Remove transpose flag, leaves just Conjugate
                var conjOperation = operation & TransposeOperation.Conjugate;
                // Apply row permutation
                result.Permute(RowPermutation);
                // Solve by back/forward substitution
                LowerTriangularFactor.SolveInto(conjOperation, result, result);
                // P*A*Q = L*U, so x = Q * U^-1 * L^-1 * P * b. L is solved before U, and both
                // reuse result.
                UpperTriangularFactor.SolveInto(conjOperation, result, result);
                // Undo column permutation
                result.Permute(ColumnPermutation, true);
            }
            else
            {
                // Apply column permutation
                result.Permute(ColumnPermutation);
                // Solve
                UpperTriangularFactor.SolveInto(operation, result, result);
                // For the transpose, A^T = Q * U^T * L^T * P, so the order reverses: apply Q,
                // solve with U^T, then L^T, then undo P.
                LowerTriangularFactor.SolveInto(operation, result, result);
                // Undo row permutation
                result.Permute(RowPermutation, true);
            }
            return result;
        }

        /// <summary>
        /// Solves a linear equation system for a specified matrix of right-hand side values.
        /// </summary>
        /// <param name="operation">The transform operation.</param>
        /// <param name="rightHandSide">The matrix of right-hand side values.</param>
        /// <param name="result">Result matrix.</param>
        /// <returns>The solution matrix.</returns>
        /// <exception cref="DimensionMismatchException"><paramref name="rightHandSide"/> does not have
        /// the same number of rows as the decomposed matrix.</exception>
        /// <exception cref="MatrixSingularException">The matrix is singular.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is <strong>null</strong>.</exception>
        public override Matrix<T> SolveInto(
            TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
        {
            // Same order of checks as the vector overload.
            CheckDisposed();
            CheckRightHandSide(rightHandSide);
            if (BaseMatrix.RowCount != rightHandSide.RowCount)
            {
                throw new DimensionMismatchException("rightHandSide");
            }
            Decompose();
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            // Every column of the right-hand side is solved at once, in result.
            result = rightHandSide.CopyToOrClone(
                result, CloningMethod.AllElementsWritable);
            if ((operation & TransposeOperation.Transpose) == 0)
            {
                // Remove transpose flag, leaves just Conjugate
                var conjOperation = operation & TransposeOperation.Conjugate;
                // Apply row permutation
                var rhs1 = result.PermuteRows(RowPermutation);
                // Solve
                LowerTriangularFactor.SolveInto(conjOperation, result, result);
                // The solves and permutations work in place. The returned references are the same
                // object as result.
                var m2 = UpperTriangularFactor.SolveInto(conjOperation, result, result);
                // Undo column permutation
                var m3 = result.PermuteRows(ColumnPermutation.GetInverse());
            }
            else
            {
                // Apply column permutation
                var rhs1 = result.PermuteRows(ColumnPermutation);
                // Solve
                UpperTriangularFactor.SolveInto(operation, result, result);
                // The order for the transpose case matches the vector overload: column
                // permutation, U, L, then the inverse row permutation.
                var m2 = LowerTriangularFactor.SolveInto(operation, result, result);
                // Undo row permutation
                var m3 = result.PermuteRows(RowPermutation.GetInverse());
            }
            // result now holds the solution for every right-hand side column.
            return result;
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
            // The factorization is needed before U's diagonal can be read.
            Decompose();
            // A negative tolerance is replaced by a default computed from the base matrix and its
            // one-norm.
            Decomposition<T>.EnsureRankTolerance(ref tolerance, BaseMatrix, BaseMatrix.OneNorm());

            // The rank is the count of U's pivots whose magnitude reaches the tolerance.
            var d = UpperTriangularFactor.GetDiagonal(0);
            int rank = 0;
            for (int i = 0; i < d.Length; i++)
            {
                // A pivot exactly equal to the tolerance still counts.
                if (Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(d[i]), tolerance))
                {
                    rank++;
                }
            }
            // The rank is never more than the length of U's diagonal.
            return rank;
        }

        /// <summary>
        /// Gets the inverse of the decomposed matrix.
        /// </summary>
        /// <param name="overwrite">
        /// True to overwrite the <see cref="Decomposition{T}.BaseMatrix">BaseMatrix</see>
        /// property with its inverse, false to store the inverse in a new matrix;
        /// the former option is only available if the matrix is indeed a square, invertible matrix.</param>
        /// <returns>The inverse of the decomposed matrix.</returns>
        /// <exception cref="DimensionMismatchException">The dimension of the decomposed matrix
        /// does not match the dimension into which the inverse must be written.</exception>
        /// <exception cref="MatrixSingularException">The matrix is singular.</exception>
        public override Matrix<T> GetInverse(bool overwrite)
        {
            // overwrite is ignored: the inverse always goes into a new matrix.
            CheckDisposed();
            return Solve(DenseMatrix<T>.GetIdentity(BaseMatrix.RowCount));
        }

        /// <summary>
        /// Returns the determinant of a decomposed matrix.
        /// </summary>
        /// <returns>The determinant of the decomposed matrix.</returns>
        /// <exception cref="DimensionMismatchException">The matrix is not square.</exception>
        public override T GetDeterminant()
        {
            // Only a square matrix has a determinant, and this is checked before factoring.
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
            {
                throw new DimensionMismatchException(Strings.GetString("matrixNotSquare"));
            }
            Decompose();
            // det(A) = det(P) * det(L) * det(U) * det(Q). L is taken to have a unit diagonal, so
            // only the permutation signs change det(U).
            var det = UpperTriangularFactor.GetDeterminant();
            // An odd row permutation flips the sign.
            if (!RowPermutation.IsEven)
            {
                det = Operations<T>.Negate(det);
            }
            // An odd column permutation flips the sign again, so two odd permutations cancel.
            if (!ColumnPermutation.IsEven)
            {
                det = Operations<T>.Negate(det);
            }
            return det;
        }

        /// <summary>
        /// Returns an estimate the 1-Norm condition number of the decomposed matrix.
        /// </summary>
        /// <returns>
        /// The estimated condition number of the matrix.
        /// </returns>
        public override T EstimateConditionNumber()
        {
            // The condition number is the one-norm of the matrix times the one-norm of its inverse.
            Decompose();
            // A singular matrix is reported as an infinite condition number.
            if (IsSingular()) return Operations<T>.PositiveInfinity;
            T l1 = BaseMatrix.OneNorm();
            T inverseNorm = GetInverse(false).OneNorm();
            return Operations<T>.Multiply(l1, inverseNorm);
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
                // The factors are computed before the collection captures them.
                Decompose();
                if (Object.ReferenceEquals(factors, null))
                {
                    // The collection is built once. Later changes to the factor fields do not
                    // reach it.
                    factors = new ReadOnlyCollection<Matrix<T>>(new Matrix<T>[] {
                        LowerTriangularFactor,
                        UpperTriangularFactor
                        });
                }

                return factors;
            }
        }
    }
}
