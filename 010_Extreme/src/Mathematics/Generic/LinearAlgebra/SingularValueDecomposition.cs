using System;
using System.Collections.ObjectModel;
using Extreme.Mathematics.LinearAlgebra;



namespace Extreme.Mathematics.Generic.LinearAlgebra {
    /// <summary>
    /// Abstract base class for singular value decompositions.
    /// </summary>
    public abstract class SingularValueDecomposition<T> : 
        Decomposition<T> {
        /// <summary>
        /// Initializes a new instance of the SingularValueDecomposition class.
        /// </summary>
        /// <param name="matrix">
        /// The matrix to decompose. This matrix should not be an element
        /// of another matrix and it should not be modified through references
        /// to it after a matrix decomposition has been defined it.
        /// </param>
        /// <param name="overwrite">
        /// true to allow the decomposition algorithm to overwrite the matrix
        /// to reduce memory use; otherwise, false.
        /// </param>
        public SingularValueDecomposition(DenseMatrix<T> matrix, bool overwrite)
            : this(matrix, SingularValueDecompositionFactors.All, overwrite) { }

        /// <summary>
        /// Initializes a new instance of the SingularValueDecomposition class.
        /// </summary>
        /// <param name="matrix">
        /// The matrix to decompose. This matrix should not be an element
        /// of another matrix and it should not be modified through references
        /// to it after a matrix decomposition has been defined it.
        /// </param>
        /// <param name="requestedFactors">
        /// The factors of the decomposition to compute.
        /// </param>
        /// <param name="overwrite">
        /// true to allow the decomposition algorithm to overwrite the matrix
        /// to reduce memory use; otherwise, false.
        /// </param>
        public SingularValueDecomposition(DenseMatrix<T> matrix,
            SingularValueDecompositionFactors requestedFactors,
            bool overwrite)
            : base(matrix, overwrite) {
            // The parameter value below replaces this default, so the effective factors are always
            // those passed in.
            this.requestedFactors = SingularValueDecompositionFactors.All;
            this.requestedFactors = requestedFactors;
        }

        /// <summary>
        /// Gets or sets the the factors of the singular value decomposition to compute.
        /// </summary>
        public SingularValueDecompositionFactors RequestedFactors {
            get {
                return requestedFactors;
            }
            set {
                // Once decomposed, the computed factors are fixed, so changing the request
                // afterwards would misdescribe what is stored.
                if (Done) {
                    throw new InvalidOperationException();
                }
                requestedFactors = value;
            }
        }

        private SingularValueDecompositionFactors requestedFactors;

        /// <summary>
        /// Gets the singular values of the matrix.
        /// </summary>
        public Vector<T> SingularValues {
            get {
                Decompose();
                return this.singularValues;
            }
            protected set {
                this.singularValues = value;
                // Drops the cached diagonal matrix so the next read of SingularValueMatrix
                // rebuilds it from the new values.
                singularValueMatrix = null;
            }
        }

        private Vector<T> singularValues;

        /// <summary>
        /// Gets the singular value matrix of the singular value decomposition.
        /// </summary>
        public DiagonalMatrix<T> SingularValueMatrix {
            get {
                Decompose();
                // Built lazily and cached; its shape follows the base matrix, so it is rows by
                // columns even when not square.
                if (object.ReferenceEquals(singularValueMatrix, null)) {
                    singularValueMatrix = new DiagonalMatrix<T>(
                        BaseMatrix.RowCount, 
                        BaseMatrix.ColumnCount,
                        this.singularValues);
                }
                return singularValueMatrix;
            }
        }

        /// <summary>
        /// Gets the left singular vectors.
        /// </summary>
        public Matrix<T> LeftSingularVectors {
            get {
                // Left vectors are added to the request only before decomposing; after that the
                // stored field is returned as is and may be null if they were never requested.
                if (!Done) {
                    requestedFactors |= SingularValueDecompositionFactors.LeftSingularVectors;
                    Decompose();
                }
                return leftSingularVectors;
            }
            protected set {
                leftSingularVectors = value;
            }
        }

        private DiagonalMatrix<T> singularValueMatrix;
        private Matrix<T> leftSingularVectors;
        private Matrix<T> rightSingularVectors;

        /// <summary>
        /// Gets the right singular vectors.
        /// </summary>
        public Matrix<T> RightSingularVectors {
            get {
                // Same rule as for the left vectors: the request is widened only while the
                // decomposition has not run.
                if (!Done) {
                    requestedFactors |= SingularValueDecompositionFactors.RightSingularVectors;
                    Decompose();
                }
                return this.rightSingularVectors;
            }
            protected set {
                this.rightSingularVectors = value;
            }
        }

        /// <summary>
        /// Estimates the condition number of the matrix for SVD.
        /// </summary>
        /// <returns>
        /// The ratio of the largest and the smallest singular values.
        /// </returns>
        public override T EstimateConditionNumber() {
            Decompose();

            // Assumes singular values are in descending order, so the first is the largest and the
            // last the smallest. For values 4, 2, 0.5 the estimate is 8.
            return Operations<T>.Divide(singularValues[0],
                singularValues[singularValues.Length - 1]);
        }

        /// <summary>
        /// Gets the determinant (volume) of the matrix.
        /// </summary>
        /// <returns>
        /// The determinant.
        /// </returns>
        public override T GetDeterminant() {
            // The sign or phase comes from the singular vectors. Setting the request here has
            // effect only if Decompose has not yet run.
            if (!Done) {
                requestedFactors = SingularValueDecompositionFactors.Thin;
            }

            Decompose();

            // Singular values are non-negative, so their product is the absolute value of the
            // determinant; det U times the conjugate of det V gives its sign or phase. For values
            // 3 and 2 with det U = 1 and det V = -1 it gives -6.
            T determinant = Operations<T>.Multiply(leftSingularVectors.GetDeterminant(),
                Operations<T>.Conjugate(rightSingularVectors.GetDeterminant()));
            for (int i = 0; i < singularValues.Length; i++) {
                determinant = Operations<T>.Multiply(determinant,
                    singularValues.GetValue(i));
            }
            return determinant;
        }

        /// <summary>
        /// Computes the inverse from a singular value decomposition.
        /// </summary>
        /// <param name="overwrite">
        /// true to allow the method to overwrite elements of this decomposition to 
        /// save memory; otherwise, false.
        /// </param>
        /// <returns>
        /// A matrix that is the inverse of the decomposed matrix.
        /// </returns>
        public override Matrix<T> GetInverse(bool overwrite) {
            this.ThrowIfMatrixIfNotSquare();

            // Setting the request here has effect only if Decompose has not yet run.
            if (!Done) {
                requestedFactors = SingularValueDecompositionFactors.Thin;
            }

            Decompose();

            if (IsSingular()) {
                throw new MatrixSingularException();
            }

            DenseMatrix<T> result = Matrix<T>.Create(BaseMatrix.ColumnCount,
                BaseMatrix.RowCount);

            // Builds the inverse as the sum of (1/s_i) * v_i * u_i^H over all singular values.
            // Square input makes the row count equal the number of singular values.
            for (int i = result.RowCount - 1; i >= 0; i--) {
                result.AddConjugateOuterProduct(
                    Operations<T>.Reciprocal(this.singularValues[i]),
                    this.rightSingularVectors.GetColumn(i),
                    leftSingularVectors.GetColumn(i));
            }
            return result;
        }

        /// <summary>
        /// Gets the rank.
        /// </summary>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>
        /// The rank.
        /// </returns>
        public override int Rank(T tolerance) {
            this.Decompose();
            // A negative tolerance selects the default: epsilon times the larger dimension times
            // the largest singular value. For a 3 by 5 matrix with largest value 10 that is 50
            // epsilon.
            if (Operations<T>.Sign(tolerance) < 0) {
                tolerance = Operations<T>.Multiply(Operations<T>.Multiply(Operations<T>.Epsilon,
                    Operations<T>.FromInt32(Math.Max(BaseMatrix.RowCount,
                    BaseMatrix.ColumnCount))),
                    this.singularValues.GetValue(0));
            }
            int rank = 0;
            // Counting stops at the first value below tolerance, which relies on descending order.
            while (rank < this.singularValues.Length &&
                Operations<T>.GreaterThanOrEqual(
                this.singularValues.GetValue(rank), tolerance)) {
                rank++;
            }
            return rank;
        }

        /// <summary>
        /// Solves the system A * X = B for X.
        /// </summary>
        /// <param name="operation">
        /// Specifies whether to use a transpose of the matrix given by the decomposition.
        /// </param>
        /// <param name="rightHandSide">
        /// Matrix on right-hand side.
        /// </param>
        /// <returns>
        /// The solution of the system.
        ///</returns>
        public override Matrix<T> SolveInto(TransposeOperation operation,
            Matrix<T> rightHandSide, Matrix<T> result) {
            this.ThrowIfMatrixIfNotSquare();

            ThrowIfNull(rightHandSide, "rightHandSide");

            if (BaseMatrix.RowCount != rightHandSide.RowCount) {
                throw new DimensionMismatchException("rightHandSide");
            }

            // Solving needs both sets of singular vectors.
            requestedFactors = SingularValueDecompositionFactors.All;

            Decompose();

            if (IsSingular()) {
                throw new MatrixSingularException();
            }

            // Without transpose, x = V * S^-1 * U^H * b: project onto the left vectors, divide by
            // the singular values, then map back with the right vectors.
            if ((operation & TransposeOperation.Transpose) == 0) {

                // XOR with ConjugateTranspose toggles that flag on the requested operation, so the
                // first product applies the adjoint of U.
                result = MultiplyInto(leftSingularVectors,
                    operation ^ TransposeOperation.ConjugateTranspose, rightHandSide, result);

                // Divides row i by singular value i, which is the S^-1 step; it cannot divide by
                // zero because singular matrices were rejected above.
                result.UnscaleRowsInPlace(singularValues);

                result = MultiplyInto(this.rightSingularVectors,
                    operation, result, result);
            }
            else {
                // For A^H, x = U S^-1 V^H B; for A^T, x = conj(U) S^-1 V^T B. Toggling both flags
                // leaves the operation that the last product applies to U.
                operation = operation ^ TransposeOperation.ConjugateTranspose;

                result = MultiplyInto(rightSingularVectors,
                    operation ^ TransposeOperation.ConjugateTranspose, rightHandSide, result);
                result.UnscaleRowsInPlace(singularValues);

                result = MultiplyInto(leftSingularVectors,
                    operation, result, result);
            }

            return result;
        }

        /// <summary>
        ///  Solves A * x = b for x.
        /// </summary>
        /// <param name="operation">
        /// Specifies whether to use a transpose of the matrix given by the decomposition.
        /// </param>
        /// <param name="rightHandSide">
        /// Right-hand side vector.
        /// </param>
        /// <returns>
        /// The solution of the system.
        ///</returns>
        public override Vector<T> SolveInto(TransposeOperation operation,
            Vector<T> rightHandSide, Vector<T> result) {
            this.ThrowIfMatrixIfNotSquare();

            ThrowIfNull(rightHandSide, "rightHandSide");

            if (BaseMatrix.RowCount != rightHandSide.Length) {
                throw new DimensionMismatchException(DimensionType.Length,
                    "rightHandSide", DimensionType.Row);
            }

            requestedFactors = SingularValueDecompositionFactors.All;

            Decompose();

            if (IsSingular()) {
                throw new MatrixSingularException();
            }

            if ((operation & TransposeOperation.Transpose) == 0) {

                result = MultiplyInto(leftSingularVectors,
                    operation ^ TransposeOperation.ConjugateTranspose, rightHandSide, result);

                result.ElementwiseDivideInPlace(singularValues);

                result = MultiplyInto(this.rightSingularVectors,
                    operation, result, result);
            }
            else {
                // For A^H, x = U S^-1 V^H b; for A^T, x = conj(U) S^-1 V^T b. Toggling both flags
                // leaves the operation that the last product applies to U.
                operation = operation ^ TransposeOperation.ConjugateTranspose;

                result = MultiplyInto(rightSingularVectors,
                    operation ^ TransposeOperation.ConjugateTranspose, rightHandSide, result);

                result.ElementwiseDivideInPlace(singularValues);

                result = MultiplyInto(leftSingularVectors,
                    operation, result, result);
            }

            return result;
        }

        /// <summary>
        /// Gets the Moore-Penrose pseudoinverse matrix.
        /// </summary>
        /// <returns>
        /// A matrix that is the Moore-Penrose pseudoinverse matrix.
        /// </returns>
        public DenseMatrix<T> GetPseudoInverse() {
            // Uses machine epsilon as an absolute cutoff, not one scaled by the largest singular
            // value as the default in Rank is.
            return GetPseudoInverse(Operations<T>.Epsilon);
        }

        /// <summary>
        /// Gets the Moore-Penrose pseudoinverse.
        /// </summary>
        /// <returns>
        /// A matrix that is the Moore-Penrose pseudoinverse matrix.
        /// </returns>
        public DenseMatrix<T> GetPseudoInverse(T tolerance) {
            requestedFactors = SingularValueDecompositionFactors.All;

            Decompose();

            DenseMatrix<T> result = Matrix<T>.Create(BaseMatrix.ColumnCount,
                BaseMatrix.RowCount);

            int i = 0;
            // Only singular values at or above the tolerance contribute; the rest are treated as
            // zero and omitted, which makes this the pseudoinverse. Stopping at the first small
            // value relies on descending order.
            while (i < singularValues.Length && Operations<T>.GreaterThanOrEqual(
                singularValues[i], tolerance)) {
                result.AddConjugateOuterProduct(
                    Operations<T>.Reciprocal(this.singularValues[i]),
                    this.rightSingularVectors.GetColumn(i),
                    leftSingularVectors.GetColumn(i));

                i++;
            }
            return result;
        }

        private ReadOnlyCollection<Matrix<T>> factors;

        /// <summary>
        /// Gets the factors of the singular value decomposition.
        /// </summary>
        public override ReadOnlyCollection<Matrix<T>> Factors {
            get {
                // The factor list needs all three matrices. If only part was computed and the
                // decomposition is done, they cannot be recovered, so this throws.
                if (requestedFactors != SingularValueDecompositionFactors.All) {
                    if (Done) {
                        throw new InvalidOperationException();
                    }
                    requestedFactors = SingularValueDecompositionFactors.All;
                }
                Decompose();

                if (object.ReferenceEquals(factors, null)) {
                    // Factors are ordered U, S, V^T, so their product reproduces the matrix.
                    Matrix<T>[] factorMatrices = new Matrix<T>[3] {
                        LeftSingularVectors, SingularValueMatrix, 
                        RightSingularVectors.Transpose()};
                    factors = new ReadOnlyCollection<Matrix<T>>(factorMatrices);
                }
                return factors;
            }
        }
    }
}
