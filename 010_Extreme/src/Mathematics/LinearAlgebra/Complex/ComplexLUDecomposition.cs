using System;
using System.Collections.ObjectModel;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Performs an LU decomposition of an m-by-n matrix, <i>A</i>. The decomposition is
    /// the factorization <i>A</i> = <i>P LU</i>, in which
    /// <i>P</i> is a permutation matrix, <i>L</i> is a lower
    /// triangular matrix (with diagonal elements equal to 1) and <i>U</i> is an
    /// upper triangular matrix.
    /// </summary>
    public class ComplexLUDecomposition : ComplexDecomposition
    {
        /// <summary>
        /// Scale of the round-off threshold: 2.22e-16 (double machine epsilon) times the smaller
        /// dimension. For a 4-by-6 matrix this is about 8.9e-16.
        /// </summary>
        double epsilon;

        Permutation rowPermutation;
        Permutation columnPermutation;
        ComplexMatrix lower;
        ComplexMatrix upper;
        ReadOnlyCollection<ComplexMatrix> factors;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexLUDecomposition"/> class.
        /// </summary>
        /// <param name="matrix">The matrix to decompose.</param>
        /// <param name="overwriteBaseMatrix">if set to <c>true</c>, the original matrix may be
        /// overwritten.</param>
        /// <remarks>The decomposition is computed on a clone of the matrix. To avoid cloning,
        /// set <paramref name="overwriteBaseMatrix"/> to <c>true</c>, but be aware that the
        /// the original matrix may be destroyed in the process.</remarks>
        protected internal ComplexLUDecomposition(ComplexMatrix matrix, bool overwriteBaseMatrix)
            : base(matrix, overwriteBaseMatrix)
        {
            // Set once from the shape of the matrix passed in, so later changes to the matrix do
            // not change it.
            epsilon = 2.220446049250313E-16 * Math.Min(matrix.RowCount, matrix.ColumnCount);
        }

        /// <summary>
        /// Builds a decomposition from factors that were already computed. Done is set at the end
        /// so that the getters do not decompose again and overwrite the supplied factors.
        /// </summary>
        internal static ComplexLUDecomposition CreateFrom(
            ComplexMatrix matrix,
            bool overwrite,
            Permutation rowPermutation,
            ComplexMatrix lower,
            ComplexMatrix upper,
            Permutation columnPermutation)
        {
            var result = new ComplexLUDecomposition(matrix, overwrite);
            // A null permutation is replaced by the identity of matching length, so the solve and
            // determinant code never sees a null permutation.
            result.RowPermutation = rowPermutation ?? new Permutation(matrix.RowCount);
            result.LowerTriangularFactor = lower;
            result.UpperTriangularFactor = upper;
            // The column permutation is sized by ColumnCount and the row permutation by RowCount,
            // which matters when the matrix is not square.
            result.ColumnPermutation = columnPermutation ?? new Permutation(matrix.ColumnCount);
            // Done must be set after every factor is assigned. Otherwise the first getter would
            // call Decompose and replace them.
            result.Done = true;
            return result;
        }

        /// <summary>
        /// Gets the upper triangular factor <i>U</i>.
        /// </summary>
        /// <value>The upper triangular factor.</value>
        public ComplexMatrix UpperTriangularFactor
        {
            // Every factor getter calls Decompose first, so reading any factor triggers the
            // factorization lazily.
            get
            {
                Decompose();
                return upper;
            }
            protected set
            {
                upper = value;
            }
        }

        /// <summary>
        /// Gets the lower trianguler factor <i>L</i>.
        /// </summary>
        /// <value>The lower triangular factor.</value>
        public ComplexMatrix LowerTriangularFactor
        {
            get
            {
                Decompose();
                return lower;
            }
            protected set
            {
                lower = value;
            }
        }

        /// <summary>
        /// Gets the permutation that represents the row exchanges executed during the
        /// decomposition algorithm.
        /// </summary>
        /// <value>The row permutation.</value>
        public Permutation RowPermutation
        {
            get
            {
                Decompose();
                return rowPermutation;
            }
            protected set
            {
                rowPermutation = value;
            }
        }

        /// <summary>
        /// Gets the permutation that represents the column exchanges executed during the
        /// decomposition algorithm.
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
        /// Returns the result of a pivot operation on a given vector, which consists of exchanging
        /// consecutive elements, given by the row pivot indexes in the order of their execution.
        /// </summary>
        /// <param name="vector">The vector to apply the pivot operation to.</param>
        /// <returns>The vector after applying the P operation.</returns>
        [Obsolete("Use RowPermutation.Apply instead.")]
        public ComplexVector ApplyP(ComplexVector vector)
        {
            if (vector == null)
                throw new ArgumentNullException(nameof(vector));
            // Only a vector shorter than RowCount is rejected. A longer vector is accepted.
            if (BaseMatrix.RowCount > vector.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, nameof(vector), DimensionType.Column);

            return ApplyP(vector, false);
        }

        /// <summary>
        /// Forward the solution in a given vector. Performs the pivoting operation on
        /// a given vector, which is used most prominently in the solution of a linear
        /// system of equation <b>Ax</b> = <b>b</b>.
        /// </summary>
        /// <param name="vector">The vector to apply the pivot operation to.</param>
        /// <param name="overwrite">if set to <c>true</c>, overwrite the given vector.</param>
        /// <returns>The vector after applying the P operation.</returns>
        [Obsolete("Use RowPermutation.Apply instead.")]
        public ComplexVector ApplyP(ComplexVector vector, bool overwrite)
        {
            if (vector == null)
                throw new ArgumentNullException(nameof(vector));
            if (BaseMatrix.RowCount > vector.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, nameof(vector), DimensionType.Column);

            Decompose();

            // Without overwrite the permutation works on a dense copy, so the caller's vector is
            // left unchanged.
            if (!overwrite)
                vector = vector.ToDenseVector();

            RowPermutation.Apply(vector);

            return vector;
        }

        /// <summary>
        /// Returns the result of a pivot operation on a given matrix, which consists of exchanging
        /// consecutive elements, given by the row pivot indexes in the order of their execution.
        /// </summary>
        /// <param name="matrix">The matrix to apply the pivot operation to.</param>
        /// <returns>The matrix after applying the P operation.</returns>
        [Obsolete("Use RowPermutation.Apply instead.")]
        public ComplexDenseMatrix ApplyP(ComplexMatrix matrix)
        {
            if (matrix == null)
                throw new ArgumentNullException(nameof(matrix));
            if (BaseMatrix.RowCount > matrix.RowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, nameof(matrix), DimensionType.Column);

            Decompose();

            // The dense conversion here is treated as a private copy, so the overload is told it
            // may overwrite it.
            return ApplyP(matrix.ToDenseMatrix(), true);
        }

        /// <summary>
        /// Performs the forward solution phase, by applying the pivot operation to a given
        /// matrix, which is used most prominently in the solution of a linear system of
        /// equation <b>AX</b> = <b>B</b>.
        /// </summary>
        /// <param name="matrix">The matrix to apply the pivot operation to.</param>
        /// <param name="overwrite">if set to <c>true</c>, overwrite the given matrix.</param>
        /// <returns>The matrix after applying the P operation.</returns>
        [Obsolete("Use RowPermutation.Apply instead.")]
        public ComplexDenseMatrix ApplyP(ComplexDenseMatrix matrix, bool overwrite)
        {
            if (matrix == null)
                throw new ArgumentNullException(nameof(matrix));
            if (BaseMatrix.RowCount > matrix.RowCount)
                throw new DimensionMismatchException(
                    DimensionType.Row, nameof(matrix), DimensionType.Column);

            if (!overwrite)
                matrix = matrix.ToDenseMatrix();

            matrix.PermuteRows(RowPermutation);
            return matrix;
        }

        /// <summary>
        /// Solves the system of linear equations <b>Ax</b> = <b>b</b> or
        /// <b>AX</b> = <b>B</b> for a given right hand side matrix or vector.
        /// </summary>
        /// <param name="rightHandSide">The matrix <b>B</b> or vector <b>b</b> representing
        /// the right hand side of the system of linear equations.</param>
        /// <param name="overwrite">If
        /// set to <c>true</c>, the <paramref name="rightHandSide"/> matrix will be overwritten by
        /// the solution matrix or vector.</param>
        /// <returns>The solution matrix <b>X</b> or vector <b>x</b>.</returns>
        public override ComplexDenseVector Solve(ComplexDenseVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            // Solving requires a square matrix, even though the factorization itself accepts
            // m-by-n matrices.
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw MatrixHelpers.MatrixMustBeSquare();
            if (BaseMatrix.RowCount != rightHandSide.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, nameof(rightHandSide), DimensionType.Row);

            Decompose();

            // A singular matrix is rejected before the triangular solves, because a zero diagonal
            // element of U would otherwise lead to division by zero.
            if (IsSingular()) throw new MatrixSingularException();

            var x = rightHandSide;

            if (!overwrite)
                x = (ComplexDenseVector)rightHandSide.Clone();

            // The solve order follows P A Q = L U. Permute b by P, then do forward substitution
            // with unit-lower L, then back substitution with U, and finally undo the column
            // permutation. Changing this order gives a wrong x.
            RowPermutation.Apply(x);

            LowerTriangularFactor.Solve(x, true);
            UpperTriangularFactor.Solve(x, true);
            ColumnPermutation.ApplyInverse(x);

            return x;
        }

        /// <summary>
        /// Solves the system of linear equations <b>Ax</b> = <b>b</b> or
        /// <b>AX</b> = <b>B</b> for a given right hand side matrix or vector.
        /// </summary>
        /// <param name="rightHandSide">The matrix <b>B</b> or vector <b>b</b> representing
        /// the right hand side of the system of linear equations.</param>
        /// <param name="overwrite">If
        /// set to <c>true</c>, the <paramref name="rightHandSide"/> matrix will be overwritten by
        /// the solution matrix or vector.</param>
        /// <returns>The solution matrix <b>X</b> or vector <b>x</b>.</returns>
        public override ComplexDenseMatrix Solve(ComplexDenseMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw MatrixHelpers.MatrixMustBeSquare();
            if (BaseMatrix.RowCount != rightHandSide.RowCount)
                throw MatrixHelpers.RowRowDimensionsMismatch(nameof(rightHandSide));

            Decompose();

            if (IsSingular()) throw new MatrixSingularException();

            var m = rightHandSide;

            if (!overwrite)
                m = (ComplexDenseMatrix)rightHandSide.Clone();

            m.PermuteRows(RowPermutation);

            LowerTriangularFactor.Solve(m, true);
            UpperTriangularFactor.Solve(m, true);
            // The matrix version of ApplyInverse: rows are permuted by the inverse of the column
            // permutation.
            m.PermuteRows(ColumnPermutation.GetInverse());

            return m;
        }

        /// <summary>
        /// Solves the system of linear equations <b>A'x</b> = <b>b</b> or
        /// <b>A'X</b> = <b>B</b> when <b>A</b> is non-singular.
        /// </summary>
        /// <param name="rightHandSide">The right hand side matrix or vector for the system of
        /// equations.</param>
        /// <param name="overwrite">if set to <c>true</c>, overwrite the right hand side with the
        /// result.</param>
        public override ComplexDenseMatrix SolveTranspose(ComplexDenseMatrix rightHandSide, bool overwrite)
        {
            // This overload has no squareness or length checks of its own, and it relies on
            // IsSingular to run the decomposition.
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            if (IsSingular())
                throw new MatrixSingularException();

            var m = rightHandSide;

            if (!overwrite)
                m = (ComplexDenseMatrix)rightHandSide.Clone();

            // The transposed system reverses the steps of Solve. Apply the column permutation
            // first, then solve with U' and then L', and undo the row permutation last.
            m.PermuteRows(ColumnPermutation);

            UpperTriangularFactor.SolveTranspose(m, true);
            LowerTriangularFactor.SolveTranspose(m, true);

            m.PermuteRows(RowPermutation.GetInverse());

            return m;
        }

        /// <summary>
        /// Solves the system of linear equations <b>A'x</b> = <b>b</b> or
        /// <b>A'X</b> = <b>B</b> when <b>A</b> is non-singular.
        /// </summary>
        /// <param name="rightHandSide">The right hand side matrix or vector for the system of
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

            if (IsSingular()) throw new MatrixSingularException();

            var x = rightHandSide;

            if (!overwrite)
                x = (ComplexDenseVector)rightHandSide.Clone();

            ColumnPermutation.Apply(x);

            UpperTriangularFactor.SolveTranspose(x, true);
            LowerTriangularFactor.SolveTranspose(x, true);

            RowPermutation.ApplyInverse(x);
            return x;
        }

        /// <summary>
        /// Returns the mathematical rank of the base matrix, i.e. the number of
        /// linearly independent columns (or rows) of the base matrix.
        /// </summary>
        /// <param name="tolerance">The threshold below which diagonal elements of the upper
        /// triangular factor are regarded as zero. If negative, a default tolerance based on
        /// the machine precision, the size and the one-norm of the base matrix is used.</param>
        /// <returns>The rank of the base matrix.</returns>
        public override int Rank(double tolerance)
        {
            Decompose();

            // Default tolerance: epsilon times the larger dimension times the one-norm of A. For a
            // 3-by-5 matrix with norm 10 this is 2.22e-16 * 5 * 10, about 1.1e-14.
            if (tolerance < 0)
                tolerance = 2.220446049250313E-16 * Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount) *
                    BaseMatrix.OneNorm();

            var diagVector = UpperTriangularFactor.GetDiagonal(0);
            int result = 0;

            // Counts the diagonal entries of U above the tolerance. This rank estimate depends on
            // the pivoting that made U rank-revealing.
            for (int i = 0; i < diagVector.Length; i++)
            {
                if (DoubleComplex.Abs(diagVector[i]) > tolerance)
                    result++;
            }

            return result;
        }

        /// <summary>
        /// Solves for the inverse of the base matrix.
        /// </summary>
        /// <returns>The inverse of the base matrix.</returns>
        public override ComplexMatrix GetInverse(bool overwrite)
        {
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw MatrixHelpers.MatrixMustBeSquare();

            // The inverse is obtained by solving A X = I, so a singular matrix throws
            // MatrixSingularException here.
            return Solve((ComplexMatrix)ComplexDenseMatrix.GetIdentity(BaseMatrix.RowCount));
        }

        /// <summary>
        /// Computes the determinant of the base matrix.
        /// </summary>
        /// <returns>Returns the determinant of the base matrix when it is
        /// non-singular.</returns>
        public override DoubleComplex GetDeterminant()
        {
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquare"));

            Decompose();
            // det(A) is the product of U's diagonal, since L has a unit diagonal. Each odd
            // permutation flips the sign once, so two odd permutations cancel out.
            DoubleComplex result = UpperTriangularFactor.GetDeterminant();

            if (!RowPermutation.IsEven)
                result = -result;
            if (!ColumnPermutation.IsEven)
                result = -result;

            return result;
        }

        /// <summary>
        /// Gets a sequence of factors for this decomposition.
        /// </summary>
        /// <value>The factors.</value>
        /// <remarks>The factors can be <see cref="Reconstruct">reconstructed</see> into the
        /// original matrix by successively multiplying them, starting with the first.
        /// The returned collection is read-only.</remarks>
        public override ReadOnlyCollection<ComplexMatrix> Factors
        {
            get
            {
                Decompose();

                // The factor list is built only once and cached. Later calls return the same
                // read-only collection.
                if (factors == null)
                {
                    // Order P^-1, L, U, Q. Multiplying left to right rebuilds A from P A Q = L U.
                    var res = new ComplexMatrix[] {
                        new ComposedComplexMatrix(new PermutationMatrix(RowPermutation.GetInverse()), null),
                        LowerTriangularFactor, UpperTriangularFactor,
                            new ComposedComplexMatrix(new PermutationMatrix(ColumnPermutation), null)
                    };
                    factors = new ReadOnlyCollection<ComplexMatrix>(res);
                }
                return factors;
            }
        }
    }
}
