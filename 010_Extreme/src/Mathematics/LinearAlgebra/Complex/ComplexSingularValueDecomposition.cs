using System;
using System.Collections.ObjectModel;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Base class for singular value decomposition (SVD) obtained from a <see cref="ComplexMatrix"/>.
    /// </summary>
    public abstract class ComplexSingularValueDecomposition : ComplexDecomposition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexSingularValueDecomposition"/> class.
        /// </summary>
        /// <param name="matrix">The matrix to decompose.</param>
        /// <param name="overwrite">if set to <c>true</c>, the original matrix elements may be overwritten
        /// (destroyed) during the decomposition.</param>
        public ComplexSingularValueDecomposition(ComplexDenseMatrix matrix, bool overwrite)
            : this(matrix, SingularValueDecompositionFactors.All, overwrite)
        {
        }

        /// <summary>
        /// Defaults to All. The first constructor passes All explicitly as well.
        /// </summary>
        private SingularValueDecompositionFactors requestedFactors =
            SingularValueDecompositionFactors.All;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexSingularValueDecomposition"/> class.
        /// </summary>
        /// <param name="matrix">The matrix whose SVD should be calculated.</param>
        /// <param name="requestedFactors">A combination of the <see cref="SingularValueDecompositionFactors"/>
        /// enumeration values of the decomposition factors that should be calculated (default is to
        /// calculate all decomposition factors).</param>
        /// <param name="overwrite">Indicates whether the matrix on which the decomposition is based may
        /// be overwritten.</param>
        public ComplexSingularValueDecomposition(ComplexDenseMatrix matrix, SingularValueDecompositionFactors requestedFactors, bool overwrite)
            : base(matrix, overwrite)
        {
            this.requestedFactors = requestedFactors;
        }

        /// <summary>
        /// Gets or sets a combination of the <see cref="SingularValueDecompositionFactors"/> enumeration
        /// values that indicate which decomposition factors that should be calculated.
        /// </summary>
        /// <value>The requested factors.</value>
        /// <remarks>Depending on the actual decomposition algorithm, it might not be possible to request a
        /// subset of the decompostion factors after decomposition calculation is completed. If this is the
        /// case an <see cref="System.InvalidOperationException"/> is thrown.</remarks>
        public SingularValueDecompositionFactors RequestedFactors
        {
            get { return requestedFactors; }
            set
            {
                // Once the decomposition has run, the factor set can no longer change, because
                // factors that were not requested were never computed.
                if (Done)
                    ExceptionHelper.ThrowInvalidOperation();

                requestedFactors = value;
            }
        }

        private Vector singularValues;

        /// <summary>
        /// Returns the singular values as a <see cref="Vector"/>.
        /// </summary>
        public Vector SingularValues
        {
            get {
                Decompose();
                return singularValues;
            }
            protected set {
                singularValues = value;
                // Clears the cached diagonal matrix so that it gets rebuilt from the new values.
                singularValueMatrix = null;
            }
        }

        private ComplexDiagonalMatrix singularValueMatrix;

        /// <summary>
        /// Gets the singular values as a <see cref="ComplexDiagonalMatrix"/>.
        /// </summary>
        /// <value>The singular values as a diagonal matrix.</value>
        public ComplexDiagonalMatrix SingularValueMatrix
        {
            get
            {
                Decompose();
                // The diagonal matrix is RowCount by ColumnCount and is built lazily around the
                // singular values. This cache is shared by both diagonal-matrix properties.
                if (singularValueMatrix == null)
                    singularValueMatrix = new ComplexDiagonalMatrix(
                        BaseMatrix.RowCount, BaseMatrix.ColumnCount, new ComposedComplexVector(singularValues, null));

                return singularValueMatrix;
            }
        }

        /// <summary>
        /// Gets the singular value matrix.
        /// </summary>
        /// <value>The complex singular value matrix.</value>
        public ComplexDiagonalMatrix ComplexSingularValueMatrix
        {
            get
            {
                Decompose();
                if (singularValueMatrix == null)
                    singularValueMatrix = new ComplexDiagonalMatrix(
                        BaseMatrix.RowCount, BaseMatrix.ColumnCount, new ComposedComplexVector(singularValues, null));

                return singularValueMatrix;
            }
        }

        ComplexMatrix leftSingularVectors;

        /// <summary>
        /// Returns the left singular vectors as a <see cref="ComplexMatrix"/>.
        /// </summary>
        public ComplexMatrix LeftSingularVectors
        {
            get
            {
                // Before the decomposition, reading this property adds its factor to the request.
                // Afterwards the stored field is returned as it is, which may be null if the
                // factor was never requested.
                if (!Done)
                {
                    requestedFactors |= SingularValueDecompositionFactors.LeftSingularVectors;
                    Decompose();
                }
                return leftSingularVectors;
            }
            protected set
            {
                leftSingularVectors = value;
            }
        }

        ComplexMatrix rightSingularVectors;

        /// <summary>
        /// Returns the right singular vectors as a <see cref="ComplexMatrix"/>.
        /// </summary>
        public ComplexMatrix RightSingularVectors
        {
            get
            {
                if (!Done)
                {
                    requestedFactors |= SingularValueDecompositionFactors.RightSingularVectors;
                    Decompose();
                }
                return rightSingularVectors;
            }
            protected set
            {
                rightSingularVectors = value;
            }
        }

        /// <summary>
        /// Computes the condition number of the matrix.
        /// </summary>
        /// <returns>The ratio of the largest to the smallest singular value.</returns>
        public override double EstimateConditionNumber()
        {
            Decompose();

            // Assumes the singular values are sorted in descending order. A zero smallest value
            // gives infinity.
            var result = singularValues[0] / singularValues[singularValues.Length-1];
            return result;
        }

        /// <summary>
        /// Computes the determinant of a matrix.
        /// </summary>
        /// <returns>The determinant of a matrix.</returns>
        public override DoubleComplex GetDeterminant()
        {
            // The phase comes from both singular vector sets, so the request is widened before
            // the decomposition.
            if (Done && requestedFactors != SingularValueDecompositionFactors.All)
                throw new InvalidOperationException();
            requestedFactors = SingularValueDecompositionFactors.All;

            Decompose();

            // The product of the singular values equals |det A|; det U times the conjugate of
            // det V gives the phase.
            DoubleComplex result = leftSingularVectors.GetDeterminant() * rightSingularVectors.GetDeterminant().Conjugate();
            for (int i = 0; i < singularValues.Length; i++)
                result *= singularValues.GetValue(i);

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

            // Inversion needs both singular vector sets, so the request is widened before the
            // decomposition.
            if (Done && requestedFactors != SingularValueDecompositionFactors.All)
                throw new InvalidOperationException();
            requestedFactors = SingularValueDecompositionFactors.All;

            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();

            var result = ComplexMatrix.Create(BaseMatrix.ColumnCount, BaseMatrix.RowCount);

            // A^-1 is the sum over r of (1/s_r) v_r u_r^H. The loop runs from the last index back
            // to 0, so the smallest singular values are added first.
            for (int r = result.RowCount-1; r >= 0; r--)
                result.AddConjugateOuterProduct(
                    1.0 / singularValues[r], rightSingularVectors.GetColumn(r), leftSingularVectors.GetColumn(r));

            return result;
        }

        /// <summary>
        /// Returns the mathematical rank of the base matrix, i.e. the number of
        /// linearly independent columns (or rows) of the base matrix.
        /// </summary>
        /// <param name="tolerance">The threshold below which singular values are regarded as
        /// zero. If negative, a default tolerance of
        /// <c>2.220446049250313E-16 * Math.Max(RowCount, ColumnCount) * singularValues[0]</c>
        /// is used.</param>
        /// <returns>The rank of the base matrix.</returns>
        public override int Rank(double tolerance)
        {
            Decompose();

            if (tolerance < 0)
                tolerance = 2.220446049250313E-16 * Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount) *
                    singularValues.GetValue(0);

            int rank = 0;
            // Stops at the first value at or below the tolerance. This is correct only because the
            // values are sorted in descending order.
            while (rank < singularValues.Length && singularValues.GetValue(rank) > tolerance)
                rank++;

            return rank;
        }

        /// <summary>
        /// Solves the system of equations A*x = b or A*X = B for a given right hand side, i.e., this
        /// method returns the matrix X that satisfies A*X = B or the vector x that satisfies
        /// A*x = b.
        /// </summary>
        /// <param name="rightHandSide">Matrix or vector B that specifies the right hand side.</param>
        /// <param name="overwrite">if set to <c>true</c>, overwrite the <paramref name="rightHandSide"/>
        /// parameter with the result.</param>
        /// <returns>The matrix or vector X that solves the matrix equation.</returns>
        public override ComplexDenseMatrix Solve(ComplexDenseMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw MatrixHelpers.MatrixMustBeSquare();
            if (BaseMatrix.RowCount != rightHandSide.RowCount)
                throw MatrixHelpers.RowRowDimensionsMismatch(nameof(rightHandSide));

            if (Done && requestedFactors != SingularValueDecompositionFactors.All)
                throw new InvalidOperationException();
            requestedFactors = SingularValueDecompositionFactors.All;
            Decompose();

            if (IsSingular())
                throw new MatrixSingularException();

            if (!overwrite)
                rightHandSide = rightHandSide.ToDenseMatrix();

            // x = V S^-1 U^H b, applied in three steps: multiply by U^H, divide row r by s_r, then
            // multiply by V.
            rightHandSide.PreMultiply(leftSingularVectors.ConjugateTranspose());

            rightHandSide.UnscaleRows((ComposedComplexVector)singularValues);

            rightHandSide.PreMultiply(rightSingularVectors);
            return rightHandSide;
        }

        /// <summary>
        /// Solves the system of equations A*x = b or A*X = B for a given right hand side, i.e., this
        /// method returns the matrix X that satisfies A*X = B or the vector x that satisfies
        /// A*x = b.
        /// </summary>
        /// <param name="rightHandSide">Matrix or vector B that specifies the right hand side.</param>
        /// <param name="overwrite">if set to <c>true</c>, overwrite the <paramref name="rightHandSide"/>
        /// parameter with the result.</param>
        /// <returns>The matrix or vector X that solves the matrix equation.</returns>
        public override ComplexDenseVector Solve(ComplexDenseVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw MatrixHelpers.MatrixMustBeSquare();
            if (BaseMatrix.RowCount != rightHandSide.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, nameof(rightHandSide), DimensionType.Row);

            if (Done && requestedFactors != SingularValueDecompositionFactors.All)
                throw new InvalidOperationException();
            requestedFactors = SingularValueDecompositionFactors.All;
            Decompose();

            if (IsSingular())
                throw new MatrixSingularException();

            // The right-hand side is copied first because the product below writes into
            // rightHandSide. Reading from that same vector would corrupt the input while it is
            // being used.
            var rhs = rightHandSide.ToDenseVector();

            if (!overwrite)
                rightHandSide = ComplexVector.Create(rightHandSide.Length);

            leftSingularVectors.AddProductToVector(DoubleComplex.One, rhs, TransposeOperation.ConjugateTranspose, DoubleComplex.Zero, rightHandSide);
            rightHandSide.ComponentwiseDivide(singularValues);
            rightHandSide.Multiply(rightSingularVectors);
            return rightHandSide;
        }

        /// <summary>
        /// Solves the system of equations A'*x = b or A'*X = B for a given right hand side, i.e., this
        /// method returns the matrix X that satisfies A'*X = B or the vector x that satisfies
        /// A'*x = b.
        /// </summary>
        /// <param name="rightHandSide">Matrix or vector B that specifies the right hand side.</param>
        /// <param name="overwrite">if set to <c>true</c>, overwrite the <paramref name="rightHandSide"/>
        /// parameter with the result.</param>
        /// <returns>The matrix or vector X that solves the matrix equation.</returns>
        public override ComplexDenseMatrix SolveTranspose(ComplexDenseMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw MatrixHelpers.MatrixMustBeSquare();
            if (BaseMatrix.RowCount != rightHandSide.RowCount)
                throw MatrixHelpers.RowRowDimensionsMismatch(nameof(rightHandSide));

            if (Done && requestedFactors != SingularValueDecompositionFactors.All)
                throw new InvalidOperationException();
            requestedFactors = SingularValueDecompositionFactors.All;
            Decompose();

            if (IsSingular())
                throw new MatrixSingularException();

            if (!overwrite)
                rightHandSide = rightHandSide.ToDenseMatrix();

            rightHandSide.PreMultiply(rightSingularVectors.ConjugateTranspose());
            rightHandSide.UnscaleRows((ComposedComplexVector)singularValues);
            rightHandSide.PreMultiply(leftSingularVectors);
            return rightHandSide;
        }

        /// <summary>
        /// Solves the system of equations A'*x = b or A'*X = B for a given right hand side, i.e., this
        /// method returns the matrix X that satisfies A'*X = B or the vector x that satisfies
        /// A'*x = b.
        /// </summary>
        /// <param name="rightHandSide">Matrix or vector B that specifies the right hand side.</param>
        /// <param name="overwrite">if set to <c>true</c>, overwrite the <paramref name="rightHandSide"/>
        /// parameter with the result.</param>
        /// <returns>The matrix or vector X that solves the matrix equation.</returns>
        public override ComplexDenseVector SolveTranspose(ComplexDenseVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                throw new ArgumentNullException(nameof(rightHandSide));
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw MatrixHelpers.MatrixMustBeSquare();
            if (BaseMatrix.RowCount != rightHandSide.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, nameof(rightHandSide), DimensionType.Row);

            if (Done && requestedFactors != SingularValueDecompositionFactors.All)
                throw new InvalidOperationException();
            requestedFactors = SingularValueDecompositionFactors.All;

            Decompose();

            if (IsSingular())
                throw new MatrixSingularException();

            if (!overwrite)
                rightHandSide = rightHandSide.ToDenseVector();

            rightHandSide.Multiply(rightSingularVectors);
            rightHandSide.ComponentwiseDivide(singularValues);
            rightHandSide.Multiply(leftSingularVectors.ConjugateTranspose());
            return rightHandSide;
        }

        /// <summary>
        /// Returns the matrix representing the pseudo-inverse of a matrix.
        /// </summary>
        /// <returns>The pseudo-inverse.</returns>
        public ComplexDenseMatrix GetPseudoInverse()
        {
            // The default threshold is an absolute 2.22e-16, not scaled by the matrix norm. For
            // large-norm matrices this keeps almost every singular value.
            return GetPseudoInverse(2.220446049250313E-16);
        }

        /// <summary>
        /// Returns the matrix representing the pseudo-inverse of a matrix.
        /// </summary>
        /// <param name="tolerance">The tolerance specifies a threshold below which the
        /// singular values are regarded as zero. The pseudo-inverse is then defined as the
        /// inverse of all singular values above the tolerance paired with a zero element in
        /// all other places. The default tolerance value is 2.220446049250313E-16.</param>
        /// <returns>The pseudo-inverse.</returns>
        public ComplexDenseMatrix GetPseudoInverse(double tolerance)
        {
            if (Done && requestedFactors != SingularValueDecompositionFactors.All)
                throw new InvalidOperationException();
            requestedFactors = SingularValueDecompositionFactors.All;
            Decompose();

            var result = ComplexMatrix.Create(BaseMatrix.ColumnCount, BaseMatrix.RowCount);

            int r=0;
            // Only the leading singular values above the tolerance contribute. Those below it are
            // treated as zero, which gives the pseudo-inverse even for singular or rectangular
            // matrices.
            while (r < singularValues.Length && singularValues[r] > tolerance)
            {
                result.AddConjugateOuterProduct(
                    1.0 / singularValues[r], rightSingularVectors.GetColumn(r), leftSingularVectors.GetColumn(r));
                r++;
            }

            return result;
        }

        ReadOnlyCollection<ComplexMatrix> factors;

        /// <summary>
        /// Gets a sequence of factors for this decomposition.
        /// </summary>
        /// <value>The factors.</value>
        /// <remarks>The factors can be <see cref="Reconstruct">reconstructed</see> into the
        /// original matrix by multiplying the first with the second, and then with the third,
        /// successively.
        /// The returned collection is read-only.</remarks>
        public override ReadOnlyCollection<ComplexMatrix> Factors
        {
            get
            {
                // All factors are required here. After a partial decomposition they cannot be
                // added, so this throws instead.
                if (requestedFactors != SingularValueDecompositionFactors.All)
                {
                    if (Done)
                        throw new InvalidOperationException();

                    requestedFactors = SingularValueDecompositionFactors.All;
                }

                Decompose();

                if (factors == null)
                {
                    // U, S and the conjugate transpose of V are multiplied in that order to rebuild A.
                    var res = new ComplexMatrix[] {
                        LeftSingularVectors, ComplexSingularValueMatrix, 
                            RightSingularVectors.ConjugateTranspose()
                    };
                    factors = new ReadOnlyCollection<ComplexMatrix>(res);
                }
                return factors;
            }
        }
    }
}
