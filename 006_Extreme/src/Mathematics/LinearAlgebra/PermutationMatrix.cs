using System;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// A matrix where all elements are zero except that each row and
    /// column has exactly one non-zero element that has the value 1.
    /// </summary>
    /// <remarks>
    /// <para>This matrix represents an ordering of a number of linear items
    /// or a bijective mapping between two sets of items.</para>
    /// </remarks>
    /// <seealso cref="PermutationComponent" />
    /// <seealso cref="Integer.Factorial(int)" />
    /// <seealso cref="Combinatorics.Permutation" />
    /// <seealso cref="Vector.PermuteInPlace(Permutation value, bool forward)"/>
    /// <seealso cref="Matrix.PermuteRows(Permutation, bool)"/>
    /// <seealso cref="Matrix.PermuteRows{TElement}(Matrix{TElement}, Permutation)"/>
    /// <seealso cref="Matrix.PermuteColumns(Permutation, bool)"/>
    /// <seealso cref="Matrix.PermuteColumns{TElement}(Matrix{TElement}, Permutation)"/>
    public class PermutationMatrix : Matrix<double>
    {
        #region Private fields

        private Permutation permutation;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="PermutationMatrix" /> with the specified
        /// dimension.
        /// </summary>
        /// <param name="rowCount">The dimension of the matrix.</param>
        public PermutationMatrix(int rowCount)
            : base(rowCount, rowCount, ArrayAttributes.IsSparse)
        {
            permutation = new Permutation(rowCount);
        }

        /// <summary>
        /// Initializes a new instance with the specified permutation.
        /// </summary>
        /// <param name="permutation">The permutation to represent as a sparse matrix.</param>
        public PermutationMatrix(Permutation permutation)
            : base(0, 0, ArrayAttributes.IsSparse)
        {
            if (permutation == null)
            {
                throw new ArgumentNullException("permutation");
            }

            // The base constructor ran with zero dimensions because the length is only known after
            // the null check, so both dimensions are set here from the permutation length.
            SetDimensions(permutation.Length, permutation.Length);
            this.permutation = permutation;
        }

        /// <summary>
        /// Returns the identity matrix with the specified dimension.
        /// </summary>
        /// <param name="dimension">The dimension of the matrix.</param>
        public static new PermutationMatrix CreateIdentity(int dimension)
        {
            return new PermutationMatrix(new Permutation(dimension));
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Gets the value of the element at the specified row and column.
        /// </summary>
        /// <param name="row">The row index of the element.</param>
        /// <param name="column">The column index of the element.</param>
        public override double GetValue(int row, int column)
        {
            // Column j holds its single 1 in row permutation[j], so the element is 1 only where
            // that row matches and 0 everywhere else.
            if (permutation[column] == row)
            {
                return 1.0;
            }
            return 0.0;
        }

        /// <summary>
        /// Sets the value of the element at the specified row and column.
        /// </summary>
        public override void SetValue(double value, int row, int column)
        {
            // Every element is fixed by the permutation, so no assignment is allowed;
            // IsElementWritable reports false for the same reason.
            throw new ComponentReadOnlyException();
        }

        /// <summary>
        /// Gets the permutation represented by the current matrix.
        /// </summary>
        public Permutation Permutation
        {
            get { return permutation; }
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Adds the product of this matrix and the other matrix multiplied with scalars to a third,
        /// using any optimizations available for the types involved.
        /// </summary>
        /// <param name="leftFactor">A scalar factor, which premultiplies the vector.</param>
        /// <param name="productFactor">A scalar factor, which premultiplies this matrix.</param>
        /// <param name="transpose">If set to <see cref="TransposeOperation.Transpose" /> transposes the current matrix before multiplication.</param>
        /// <param name="rightFactor">The other vector.</param>
        /// <param name="result">A vector to which the result is added.</param>
        /// <returns>A vector of the same dimensions as the result.</returns>
        protected override Vector<double> MultiplyAndAddAsLeftFactorCore(double leftFactor, Vector<double> left, double productFactor, TransposeOperation transpose, Vector<double> rightFactor, Vector<double> result)
        {
            // Verify dimensions --
            Matrix.VerifyMatrixVectorDimensions(this, rightFactor, transpose, result);

            // Initialize the result --
            Vector<double> productTarget = Vector.MultiplyInto(leftFactor, left, result);
            result = productTarget;

            // Return early if possible --
            if (productFactor == 0.0)
            {
                // The result already holds leftFactor times left, and a zero product contributes
                // nothing to it.
                return result;
            }

            // Multiply non-zero elements --
            if (!transpose.IsTranspose())
            {
                foreach (IndexValuePair<double> element in rightFactor.NonzeroElements)
                {
                    // Without transposition, the value at index i moves to index permutation[i].
                    // For the permutation (2,0,1), x = (a,b,c) gives (b,c,a) added into the
                    // result. Only non-zero entries are visited, so sparse right factors cost only
                    // their non-zero count.
                    result[permutation[element.Index]] += productFactor * element.Value;
                }
            }
            else
            {
                foreach (IndexValuePair<double> element in rightFactor.NonzeroElements)
                {
                    // The transpose of a permutation matrix is the matrix of the inverse
                    // permutation, so each value goes to the position whose image is its index.
                    result[permutation.Inverse(element.Index)] += productFactor * element.Value;
                }
            }
            return result;
        }
        #endregion

        #region Explicit factorizations and decompositions

        /// <summary>
        /// Calculates the LU decomposition of the current matrix.
        /// </summary>
        /// <param name="overwriteMatrix">Not used because the method is very fast.</param>
        public override LUDecomposition<double> GetLUDecomposition(bool overwriteMatrix)
        {
            int rowCount = RowCount;
            Matrix<double> identityMatrix = Matrix.CreateDiagonal(Vector.CreateConstant(rowCount, 1.0));
            // This yields P·A = L·U with L = U = I, where the row permutation is the represented
            // one and the column permutation is the identity. The same identity
            // matrix serves as both L and U because neither is changed here.
            return LUDecomposition<double>.Create(this, false, permutation,
                identityMatrix, identityMatrix, new Permutation(rowCount));
        }

        public override QRDecomposition<double> GetQRDecomposition(bool overwriteMatrix)
        {
            int rowCount = RowCount;
            Matrix<double> qFactor = this;
            // The factorization is Q = this and R = I. A copy is taken unless the caller permits
            // overwriting, so the Q factor never changes with a matrix that the caller keeps and
            // may change, for example by inverting it in place.
            if (!overwriteMatrix)
            {
                qFactor = Clone();
            }
            return QRDecomposition<double>.Create(this, overwriteMatrix, qFactor,
                DiagonalMatrix<double>.CreateIdentity(rowCount), new Permutation(rowCount));
        }
        #endregion

        #region Derived properties and methods

        /// <summary>
        /// Calculates a lower bound to the L² condition number of the
        /// current matrix.
        /// </summary>
        public override double EstimateConditionNumber()
        {
            // Permutation matrices are orthogonal, so every singular value is 1 and the L²
            // condition number is exactly 1.
            return 1;
        }

        /// <summary>
        /// Calculates the L² condition number of the current matrix.
        /// </summary>
        public override double GetConditionNumber()
        {
            return 1;
        }

        /// <summary>
        /// Calculates the inverse of the current matrix.
        /// </summary>
        /// <param name="overwrite">A value indicating whether to overwrite
        /// the current matrix.</param>
        /// <returns>A square <see cref="Matrix" /> that is the
        /// inverse of the current matrix.</returns>
        public override Matrix<double> GetInverse(bool overwrite)
        {
            if (overwrite)
            {
                // The field is replaced in place, so every holder of this instance now sees the
                // inverse. The old permutation object is not modified.
                permutation = permutation.GetInverse();
                return this;
            }
            else
            {
                // For an orthogonal matrix the inverse equals the transpose, and the transpose is
                // built from the inverse permutation.
                return Transpose();
            }
        }

        /// <summary>
        /// Calculates the determinant of the current matrix.
        /// </summary>
        public override double GetDeterminant()
        {
            // The determinant is the sign of the permutation, +1 for an even number of
            // transpositions and −1 for an odd number.
            return permutation.IsEven ? 1.0 : -1.0;
        }

        /// <summary>
        /// Gets a value indicating whether the specified element can be assigned a value.
        /// </summary>
        /// <param name="row">The row containing the element.</param>
        /// <param name="column">The column containing the element.</param>
        /// <returns>Always false.</returns>
        public override bool IsElementWritable(int row, int column)
        {
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is singular.
        /// </summary>
        /// <returns>Always false because the permutation matrix is non-singular.</returns>
        public override bool IsSingular()
        {
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether the matrix is sparse.
        /// </summary>
        /// <returns><b>True</b> in all cases.</returns>
        public override bool IsSparse
        {
            get
            {
                return true;
            }
        }

        public override Matrix<double> GetPseudoInverse()
        {
            // A nonsingular matrix has a pseudo-inverse equal to its inverse.
            return this.GetInverse();
        }

        /// <summary>
        /// Calculates the rank of the current matrix.
        /// </summary>
        /// <param name="tolerance">This parameter is ignored because the rank is exact.</param>
        public override int Rank(double tolerance)
        {
            // Every row holds exactly one 1 in a distinct column, so the rank is always the full
            // dimension and no tolerance is needed.
            return this.RowCount;
        }

        #endregion

        #region Solving linear systems

        /// <summary>
        /// Solves a linear system for the specified vector representing the
        /// right hand side, using the specified buffer to return the result.
        /// </summary>
        /// <param name="operation">The field <see cref="TransposeOperation.Transpose" /> indicates
        /// whether to use the transposed matrix.</param>
        /// <param name="rightHandSide">A vector representing the right hand side of the
        /// linear system.</param>
        /// <param name="result">A <see cref="Vector" /> into which the result is
        /// stored if the size is correct, or null to force
        /// this method to create a new vector for the result.</param>
        public override Vector<double> SolveInto(TransposeOperation operation, Vector<double> rightHandSide, Vector<double> result)
        {
            if (rightHandSide == null)
            {
                throw new ArgumentNullException("rightHandSide");
            }
            if (RowCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide",
                    DimensionType.Row);
            }

            // The right-hand side is copied first, so it is never reordered itself. The copy lands
            // in result when that buffer fits.
            Vector<double> solution = rightHandSide.CopyToOrClone(result);

            bool forward = (operation == TransposeOperation.None);
            // Solving P·x = b means applying the inverse reordering to b, and for the transposed
            // system the forward one. The direction flag passes this choice on to PermuteInPlace.
            solution.PermuteInPlace(this.permutation, forward);
            return solution;
        }

        /// <summary>
        /// Solves a linear system for the specified matrix representing the
        /// right hand side, using the specified buffer to return the result.
        /// </summary>
        /// <param name="operation">The field <see cref="TransposeOperation.Transpose" /> indicates
        /// whether to use the transposed matrix.</param>
        /// <param name="rightHandSide">A matrix representing the right hand side of the
        /// linear system.</param>
        /// <param name="result">A <see cref="Matrix" /> into which the result is
        /// stored if the size is correct, or null to force
        /// this method to create a new array for the result.</param>
        public override Matrix<double> SolveInto(TransposeOperation operation, Matrix<double> rightHandSide, Matrix<double> result)
        {
            if (rightHandSide == null)
            {
                throw new ArgumentNullException("rightHandSide");
            }
            if (this.RowCount != rightHandSide.RowCount)
            {
                throw Matrix.CreateRightHandSideMatrixDimensionMismatchException("rightHandSide");
            }

            Matrix<double> solution = rightHandSide.CopyToOrClone(result);

            if (operation == TransposeOperation.None)
            {
                // Row i of the solution must come from row permutation[i] of the right-hand side,
                // which is what permuting the rows by the permutation does. The transposed system
                // uses the inverse.
                solution.PermuteRowsInPlace(this.permutation);
            }
            else
            {
                solution.PermuteRowsInPlace(this.permutation.GetInverse());
            }
            return solution;
        }

        /// <summary>
        /// Returns a matrix that is the transpose of the current matrix.
        /// </summary>
        public override Matrix<double> Transpose()
        {
            return new PermutationMatrix(permutation.GetInverse());
        }
        #endregion

        #region Conversion

        /// <summary>
        /// Returns the elements of the matrix in conventional order in a new
        /// array using the specified order of elements.
        /// </summary>
        /// <param name="elementOrder">Specifies the order of elements in the returned array.</param>
        public override double[] ToArray(MatrixElementOrder elementOrder)
        {
            // The array is dense, so its size grows with the square of the dimension.
            double[] values = new double[this.RowCount * this.RowCount];
            switch (elementOrder)
            {
                case MatrixElementOrder.RowMajor:
                    for (int i = 0; i < this.RowCount; ++i)
                    {
                        // The 1 in column i sits at row permutation[i]. In row-major order that is
                        // offset row·n + column. With n = 3 and permutation[0] = 2, the entry is
                        // written at index 6.
                        values[i + permutation[i] * this.RowCount] = 1.0;
                    }
                    break;

                case MatrixElementOrder.ColumnMajor:
                    for (int j = 0; j < this.RowCount; ++j)
                    {
                        // Column-major order stores column j contiguously from offset j·n, and its
                        // 1 sits at row permutation[j] within that column.
                        values[j * this.RowCount + permutation[j]] = 1.0;
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException("elementOrder");
            }
            return values;
        }
        #endregion
    }
}
