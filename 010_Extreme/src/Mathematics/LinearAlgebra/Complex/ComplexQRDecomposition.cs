using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Provides a QR decomposition of a given complex <see cref="ComplexMatrix">matrix</see> <i>A</i> as
    /// <i>A</i> <i>P</i> = <i>Q</i> <i>R</i>, where <i>Q</i> is orthogonal, <i>P</i> is a permutation matrix,
    /// and <i>R</i> is an upper triangular matrix.
    /// </summary>
    public class ComplexQRDecomposition : ComplexDecomposition, IComplexLeastSquaresSolver
    {
        ComplexMatrix orthogonalFactor;
        ComplexMatrix upperTriangularFactor;
        ComplexMatrix trimmedUpperTriangularFactor;
        bool useColumnPivoting;
        Permutation columnPermutation;
        ReadOnlyCollection<ComplexMatrix> factors;

        protected ComplexQRDecomposition(
            ComplexMatrix matrix,
            bool overwrite)
            : base(matrix, overwrite)
        {
            if (matrix == null)
                throw new ArgumentNullException(nameof(matrix));
        }

        internal static ComplexQRDecomposition CreateFrom(
            ComplexMatrix matrix,
            bool overwrite,
            ComplexMatrix orthogonal,
            ComplexMatrix upperTriangular,
            Permutation columnPermutation)
        {
            var result = new ComplexQRDecomposition(matrix, overwrite);
            result.OrthogonalFactor = orthogonal;
            result.UpperTriangularFactor = upperTriangular;
            // When R has more rows than columns, the trimmed factor is the top square n-by-n
            // block. Otherwise R itself is used.
            if (upperTriangular.RowCount > upperTriangular.ColumnCount)
            {
                result.TrimmedUpperTriangularFactor =
                    upperTriangular.GetSubmatrix(
                        0, upperTriangular.ColumnCount - 1,
                        0, upperTriangular.ColumnCount - 1);
            }
            else
            {
                result.TrimmedUpperTriangularFactor = upperTriangular;
            }

            // Unlike in the LU class, a null permutation is stored as it is. The solve methods
            // then dereference it.
            result.ColumnPermutation = columnPermutation;
            result.Done = true;
            return result;
        }

        /// <summary>
        /// Solves the system of linear equations <b>Ax</b> = <b>b</b>, or
        /// <b>AX</b> = <b>B</b>.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector or matrix for the system of
        /// equations.</param>
        /// <param name="overwrite">if set to <c>true</c>, overwrite the right hand side with the
        /// result.</param>
        public override ComplexDenseVector Solve(ComplexDenseVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw MatrixHelpers.MatrixMustBeSquare();
            if (BaseMatrix.RowCount != rightHandSide.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, nameof(rightHandSide), DimensionType.Row);

            Decompose();

            var x = rightHandSide;

            if (!overwrite)
                x = (ComplexDenseVector)rightHandSide.Clone();

            // Q is orthogonal, so solving with Q applies Q'. Then a back substitution with R is
            // done, and the column permutation is undone.
            orthogonalFactor.Solve(x, true);
            upperTriangularFactor.Solve(x, true);
            columnPermutation.ApplyInverse(x);

            return x;
        }

        /// <summary>
        /// Solves the system of linear equations <b>Ax</b> = <b>b</b>, or
        /// <b>AX</b> = <b>B</b>.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector or matrix for the system of
        /// equations.</param>
        /// <param name="overwrite">if set to <c>true</c>, overwrite the right hand side with the
        /// result.</param>
        public override ComplexDenseMatrix Solve(ComplexDenseMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw MatrixHelpers.MatrixMustBeSquare();
            if (BaseMatrix.RowCount != rightHandSide.RowCount)
                throw MatrixHelpers.RowRowDimensionsMismatch(nameof(rightHandSide));

            Decompose();

            var m = rightHandSide;

            // The copy is made with ToDenseMatrix so that the caller's matrix stays unchanged when
            // overwrite is false.
            if (!overwrite)
                m = rightHandSide.ToDenseMatrix();

            this.orthogonalFactor.Solve(m, true);
            upperTriangularFactor.Solve(m, true);
            m.PermuteRows(ColumnPermutation.GetInverse());
            return m;
        }

        /// <summary>
        /// Solves the system of equations <b>A</b>'<b>x</b> = <b>b</b> or
        /// <b>A</b>'<b>X</b> = <b>B</b>.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector or matrix for the system of
        /// equations.</param>
        /// <param name="overwrite">if set to <c>true</c>, overwrite the right hand side with the
        /// result.</param>
        public override ComplexDenseMatrix SolveTranspose(ComplexDenseMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw MatrixHelpers.MatrixMustBeSquare();
            if (BaseMatrix.RowCount != rightHandSide.RowCount)
                throw MatrixHelpers.RowRowDimensionsMismatch(nameof(rightHandSide));

            Decompose();

            var m = rightHandSide;

            if (!overwrite)
                m = rightHandSide.ToDenseMatrix();

            // For A' x = b, P' A' = R' Q' gives the order: permute, solve with R', then solve with
            // Q'.
            m.PermuteRows(columnPermutation);
            upperTriangularFactor.SolveTranspose(m, true);
            orthogonalFactor.SolveTranspose(m, true);
            return m;
        }

        /// <summary>
        /// Solves the system of equations <b>A</b>'<b>x</b> = <b>b</b> or
        /// <b>A</b>'<b>X</b> = <b>B</b>.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector or matrix for the system of
        /// equations.</param>
        /// <param name="overwrite">if set to <c>true</c>, overwrite the right hand side with the
        /// result.</param>
        public override ComplexDenseVector SolveTranspose(ComplexDenseVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw MatrixHelpers.MatrixMustBeSquare();
            if (BaseMatrix.RowCount != rightHandSide.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, nameof(rightHandSide), DimensionType.Row);

            Decompose();

            var x = rightHandSide;

            if (!overwrite)
                x = (ComplexDenseVector)rightHandSide.Clone();

            columnPermutation.Apply(x);
            upperTriangularFactor.SolveTranspose(x, true);
            orthogonalFactor.SolveTranspose(x, true);
            return x;
        }

        /// <summary>
        /// Solves for the naive inverse of the base matrix.
        /// </summary>
        /// <returns>The inverse of the base matrix.</returns>
        public override ComplexMatrix GetInverse(bool overwrite)
        {
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw MatrixHelpers.MatrixMustBeSquare();

            return Solve(ComplexDenseMatrix.GetIdentity(BaseMatrix.RowCount), true);
        }

        /// <summary>
        /// Estimates the condition number of the base matrix.
        /// </summary>
        /// <returns>An estimate of the condition number.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public override double EstimateConditionNumber()
        {
            // The estimate uses R only. It does not call Decompose itself; the
            // UpperTriangularFactor getter triggers it.
            return UpperTriangularFactor.EstimateConditionNumber();
        }

        /// <summary>
        /// Returns the mathematical rank of the base matrix, i.e. the number of
        /// linearly independent columns (or rows) of the base matrix.
        /// </summary>
        /// <param name="tolerance">The threshold below which diagonal elements of the upper
        /// triangular factor are regarded as zero. If negative, a default tolerance based on
        /// the machine precision, the size and the one-norm of the upper triangular factor
        /// is used.</param>
        /// <returns>The rank of the base matrix.</returns>
        public override int Rank(double tolerance)
        {
            Decompose();

            // Here the default tolerance scales with the one-norm of R rather than of A. Example:
            // 4-by-4 with a norm of 2 gives 2.22e-16 * 4 * 2, about 1.8e-15.
            if (tolerance < 0)
                tolerance = 2.220446049250313E-16 * Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount) *
                    UpperTriangularFactor.OneNorm();

            var diagVector = upperTriangularFactor.GetDiagonal(0);
            int result = 0;

            for (int i = 0; i < diagVector.Length; i++)
            {
                if (diagVector[i].Magnitude > tolerance)
                    result++;
            }

            return result;
        }

        /// <summary>
        /// Indicates whether column pivoting was applied.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if column pivoting is applied; otherwise, <c>false</c>.
        /// </value>
        public bool UseColumnPivoting
        {
            get { return useColumnPivoting; }
            // Changing this after the decomposition is done has no effect on the factors already
            // stored.
            set { useColumnPivoting = value; }
        }

        /// <summary>
        /// Gets the column permutation that was applied to the base matrix.
        /// </summary>
        /// <value>The column permutation.</value>
        public Permutation ColumnPermutation
        {
            get
            {
                Decompose();
                return columnPermutation;
            }
            protected set
            {
                columnPermutation = value;
            }
        }

        /// <summary>
        /// Gets the upper triangular factor <i>R</i>.
        /// </summary>
        /// <value>The upper triangular factor.</value>
        public ComplexMatrix UpperTriangularFactor
        {
            get
            {
                Decompose();
                return upperTriangularFactor;
            }
            protected set
            {
                upperTriangularFactor = value;
            }
        }

        /// <summary>
        /// Gets the triangular factor trimmmed to the size of the base matrix.
        /// </summary>
        /// <value>The trimmed upper triangular factor.</value>
        public ComplexMatrix TrimmedUpperTriangularFactor
        {
            get
            {
                Decompose();
                return trimmedUpperTriangularFactor;
            }
            protected set
            {
                trimmedUpperTriangularFactor = value;
            }
        }

        /// <summary>
        /// Gets the orthogonal factor <i>Q</i>.
        /// </summary>
        /// <value>The orthogonal factor.</value>
        public ComplexMatrix OrthogonalFactor
        {
            get
            {
                Decompose();
                return orthogonalFactor;
            }
            protected set
            {
                orthogonalFactor = value;
            }
        }

        /// <summary>
        /// Gets a sequence of factors for this decomposition.
        /// </summary>
        /// <value>The factors.</value>
        /// <remarks>The factors can be <see cref="Reconstruct">reconstructed</see> into the
        /// original matrix by simple matrix multiplication.
        /// The returned collection is read-only.</remarks>
        public override ReadOnlyCollection<ComplexMatrix> Factors
        {
            get
            {
                Decompose();

                if (factors == null)
                {
                    // The column permutation is not part of this list, so Q times R reproduces A P
                    // rather than A.
                    var res = new ComplexMatrix[] {
                        OrthogonalFactor, UpperTriangularFactor
                    };
                    factors = new ReadOnlyCollection<ComplexMatrix>(res);
                }
                return factors;
            }
        }

        /// <summary>
        /// Returns the solution of a linear least-squares problem. Implements the method
        /// inherited from <see cref="IComplexLeastSquaresSolver"/>. If the matrix has more
        /// rows than columns, an attempt will be made to find a least-squares solution for an
        /// overdetermined system.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector for the equations.</param>
        /// <returns>The least-squares solution.</returns>
        public ComplexDenseVector LeastSquaresSolve(ComplexVector rightHandSide)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            if (rightHandSide.Length != BaseMatrix.RowCount)
                throw new DimensionMismatchException(
                    DimensionType.Length, nameof(rightHandSide), DimensionType.Row);

            // The dense conversion is used as a private copy and may therefore be overwritten.
            return LeastSquaresSolve(rightHandSide.ToDenseVector(), true);
        }

        /// <summary>
        /// Returns the solution of a linear least-squares problem. Implements the method
        /// inherited from <see cref="IComplexLeastSquaresSolver"/>. If the matrix has more
        /// rows than columns, an attempt will be made to find a least-squares solution for an
        /// overdetermined system.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector for the equations.</param>
        /// <param name="overwrite">if set to <c>true</c>, indicates that the right hand side
        /// vector may be overwritten.</param>
        /// <returns>The least-squares solution.</returns>
        public ComplexDenseVector LeastSquaresSolve(ComplexDenseVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            if (rightHandSide.Length != BaseMatrix.RowCount)
                throw new DimensionMismatchException(
                    DimensionType.Length, nameof(rightHandSide), DimensionType.Row);

            Decompose();

            var x = rightHandSide;

            if (!overwrite)
                x = (ComplexDenseVector)rightHandSide.Clone();

            // Applies Q' to the full right-hand side. Only the first ColumnCount entries then
            // enter the triangular solve. The remaining entries are the residual, and they are
            // discarded.
            orthogonalFactor.Solve(x, true);

            // R has to be square, ColumnCount by ColumnCount, for this solve. The returned x has
            // length ColumnCount.
            x = trimmedUpperTriangularFactor.Solve((ComplexDenseVector)x.GetSubvector(0, BaseMatrix.ColumnCount - 1), true);

            columnPermutation.ApplyInverse(x);

            return x;
        }

        /// <summary>
        /// Solves for the determinant of the base matrix.
        /// </summary>
        /// <returns>The determinant of the base matrix.</returns>
        public override DoubleComplex GetDeterminant()
        {
            Decompose();

            var result = upperTriangularFactor.GetDeterminant();

            // An odd column permutation flips the sign of det(R). The determinant of Q is
            // applied to the result.
            result = result * orthogonalFactor.GetDeterminant();
            int permSign = columnPermutation.IsEven ? 1 : -1;
            return result * (double)permSign;
        }

#pragma warning disable 809
#pragma warning disable 618, 672

        /// <summary>
        /// Applies the Q matrix to a given <paramref name="vector"/>.
        /// </summary>
        /// <param name="vector">The vector to which the Q matrix should be applied.</param>
        /// <returns>The result of this operation.</returns>
        [Obsolete("Use the Multiply method of the OrthogonalFactor property instead.")]
        public ComplexDenseVector ApplyQ(ComplexDenseVector vector)
        {
            return ApplyQ(TransposeOperation.None, vector);
        }

        /// <summary>
        /// Applies the Q matrix, or its transpose, as specified in the <paramref name="operation"/>
        /// parameter, to a given <paramref name="vector"/>.
        /// </summary>
        /// <param name="operation">Specifies what operation to perform on the Q matrix.</param>
        /// <param name="vector">The vector to which the operation should be applied.</param>
        /// <returns>The result of this operation.</returns>
        [Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
        public ComplexDenseVector ApplyQ(TransposeOperation operation, ComplexDenseVector vector)
        {
            if (vector == null)
                throw new ArgumentNullException(nameof(vector));
            if (vector.Length < Math.Min(BaseMatrix.ColumnCount, BaseMatrix.RowCount))
                throw Vector.VectorTooShort(nameof(vector));

            Decompose();

            // None and Conjugate both go through SolveTranspose. Solve with orthogonal Q applies
            // Q', so solving the transposed system applies Q itself.
            if (operation == TransposeOperation.None ||
                operation == TransposeOperation.Conjugate)
                return orthogonalFactor.SolveTranspose(vector, true);
            else
                return orthogonalFactor.Solve(vector, true);
        }

        /// <summary>
        /// Applies the Q matrix to a given <paramref name="matrix"/>.
        /// </summary>
        /// <param name="matrix">The matrix to which the Q matrix should be applied.</param>
        /// <returns>The result of this operation.</returns>
        [Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
        public ComplexDenseMatrix ApplyQ(ComplexDenseMatrix matrix)
        {
            return ApplyQ(MatrixOperationSide.Left, TransposeOperation.None, matrix);
        }

        /// <summary>
        /// Applies the Q matrix, or its transpose, as specified in the <paramref name="operation"/>
        /// parameter, to a given <paramref name="matrix"/>.
        /// </summary>
        /// <param name="side">Specifies whether to apply the operation on the left side
        /// or the right side of the Q matrix.</param>
        /// <param name="operation">Specifies what operation to perform on the Q matrix.</param>
        /// <param name="matrix">The matrix to which the operation should be applied.</param>
        /// <returns>The result of this operation.</returns>
        [Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
        public ComplexDenseMatrix ApplyQ(MatrixOperationSide side, TransposeOperation operation, ComplexDenseMatrix matrix)
        {
            if (matrix == null)
                throw new ArgumentNullException(nameof(matrix));

            Decompose();

            if (side == MatrixOperationSide.Left)
            {
                if (matrix.RowCount != BaseMatrix.RowCount)
                    throw MatrixHelpers.RowRowDimensionsMismatch(nameof(matrix));

                if (operation == TransposeOperation.None ||
                    operation == TransposeOperation.Conjugate)
                    return orthogonalFactor.SolveTranspose(matrix, true);
                else
                    return orthogonalFactor.Solve(matrix, true);
            }
            else
            {
                if (matrix.ColumnCount != BaseMatrix.RowCount)
                    throw new DimensionMismatchException(
                        DimensionType.Column, nameof(matrix), DimensionType.Row);

                // Right-side application is carried out on the transpose: (M Q)' = Q' M'. The
                // result is then transposed back.
                if (operation == TransposeOperation.None ||
                    operation == TransposeOperation.Conjugate)
                {
                    return (ComplexDenseMatrix)orthogonalFactor.Solve(
                        (ComplexDenseMatrix)matrix.Transpose(), true).Transpose();
                }
                else
                {
                    return (ComplexDenseMatrix)orthogonalFactor.SolveTranspose(
                        (ComplexDenseMatrix)matrix.Transpose(), true).Transpose();
                }
            }
        }

        /// <summary>
        /// Applies the Q matrix, or its transpose, as specified in the <paramref name="operation"/>
        /// parameter, to a given <paramref name="matrix"/>.
        /// </summary>
        /// <param name="operation">Specifies what operation to perform on the Q matrix.</param>
        /// <param name="matrix">The matrix to which the operation should be applied.</param>
        /// <returns>The result of this operation.</returns>
        [Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
        public ComplexDenseMatrix ApplyQ(TransposeOperation operation, ComplexDenseMatrix matrix)
        {
            return ApplyQ(MatrixOperationSide.Left, operation, matrix);
        }

#pragma warning restore 618 , 672
#pragma warning restore 809
    }
}
