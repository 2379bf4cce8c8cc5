using System;




using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra {
    /// <summary>
    /// Abstract base class for eigen-decompositions for non-symmetric matrices. 
    /// </summary>
    /// <remarks>
    /// <para>
    /// For such matrices, the eigenvectors may not be orthogonal and the eigenvalues may
    /// be complex.
    /// </para>
    /// </remarks>
    public abstract class NonsymmetricEigenvalueDecomposition<T> :
        EigenvalueDecomposition<T> {
        private Matrix<T> temporaryEigenvectorMatrix;
        private Vector<Complex<T>> complexEigenvalues;
        private Matrix<Complex<T>> complexEigenvectors;

        /// <summary>
        /// Initializes a new instance of the NonsymmetricEigenvalueDecomposition class.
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
        public NonsymmetricEigenvalueDecomposition(DenseMatrix<T> matrix,
            bool overwrite)
            : base(matrix, overwrite) {
            if (object.ReferenceEquals(matrix, null)) {
                throw new ArgumentNullException("matrix");
            }
            matrix.ThrowIfMatrixIfNotSquare();
        }

        /// <summary>
        /// Gets the complex-valued eigenvalues.
        /// </summary>
        /// <returns>
        /// The complex eigenvalues.
        /// </returns>
        public Vector<Complex<T>> ComplexEigenvalues {
            get {
                Decompose();
                return this.complexEigenvalues;
            }
            protected set {
                this.complexEigenvalues = value;
            }
        }

        /// <summary>
        /// Gets the complex-valued eigenvectors.
        /// </summary>
        /// <returns>
        /// The complex-valued eigenvectors.
        /// </returns>
        public Matrix<Complex<T>> ComplexEigenvectors {
            get {
                Decompose();
                return this.complexEigenvectors;
            }
            protected set {
                this.complexEigenvectors = value;
            }
        }

        /// <summary>
        /// Gets the raw, directly decomposed eigenvector matrix of the decomposed matrix.
        /// </summary>
        /// <returns>
        /// A Matrix that contains the eigenvectors as a raw matrix.
        /// </returns>
        public Matrix<T> RawEigenvectors {
            get {
                Decompose();
                return this.temporaryEigenvectorMatrix;
            }
            protected set {
                this.temporaryEigenvectorMatrix = value;
            }
        }

        /// <summary>
        /// Computes the determinant of the decomposed matrix.
        /// </summary>
        /// <returns>
        /// The determinant of the decomposed matrix.
        /// </returns>
        public override T GetDeterminant() {
            Decompose();

            // Reads HasComplexEigenvalues after Decompose, which a derived class must set together
            // with ComplexEigenvalues.
            if (HasComplexEigenvalues) {
                // If there are complex eigenvalues, they come in conjugate pairs.
                // The determinant will always be the real, not complex, product.
                Complex<T> result = Complex<T>.One;
                for (int i = 0; i < complexEigenvalues.Length; i++) {
                    result *= complexEigenvalues[i];
                }
                // For a real matrix conjugate pairs multiply to real numbers, so the imaginary
                // part is only rounding error and is dropped. For 1+2i and 1-2i the product is 5.
                return result.Re;
            }
            return Eigenvalues.Product();
        }

        /// <summary>
        /// Determines the rank of the matrix.
        /// </summary>
        /// <param name="tolerance">Tolerance for determining whether the magnitude
        /// of an eigenvalue is zero.</param>
        /// <returns>The rank of the matrix.</returns>
        public override int Rank(T tolerance) {
            int rank = 0;
            // A negative tolerance selects the default eps * n * largest eigenvalue magnitude.
            if (Operations<T>.Sign(tolerance) < 0)
                tolerance = Operations<T>.Multiply(Operations<T>.Multiply(Operations<T>.Epsilon,
                    Operations<T>.FromInt32(Eigenvalues.Length)),
                    HasComplexEigenvalues ? Vector.AbsoluteMax<T>(complexEigenvalues) : Eigenvalues.AbsoluteMax());
            // With complex eigenvalues the full complex vector is counted by magnitude, since the
            // real Eigenvalues vector would miss the imaginary parts.
            if (HasComplexEigenvalues) {
                for (int i = 0; i < complexEigenvalues.Length; i++) {
                    if (Operations<T>.GreaterThanOrEqual(
                        complexEigenvalues[i].Magnitude, tolerance)) {
                        rank++;
                    }
                }
            }
            else {
                for (int i = 0; i < Eigenvalues.Length; i++) {
                    // Compares absolute values so negative eigenvalues count toward the rank.
                    if (Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(Eigenvalues[i]),
                        tolerance)) {
                        rank++;
                    }
                }
            }
            return rank;
        }

    }
}
