using System;
using System.Collections.ObjectModel;




namespace Extreme.Mathematics.LinearAlgebra {
    /// <summary>
    /// Abstract base class for eigenvalue decompositions.
    /// </summary>
    public abstract class EigenvalueDecomposition<T> : 
        Decomposition<T> {
        private Matrix<T> eigenvectors;
        private Vector<T> eigenvalues;
        private bool hasComplexEigenvalues;

        /// <summary>
        /// Initializes a new instance of the EigenvalueDecomposition class.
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
        public EigenvalueDecomposition(Matrix<T> matrix,
            bool overwrite)
            : base(matrix, overwrite) {
            // Validation runs only after the base constructor has received the matrix, so that
            // constructor sees a null or non-square argument first.
            if (object.ReferenceEquals(matrix, null)) {
                throw new ArgumentNullException("matrix");
            }
            matrix.ThrowIfMatrixIfNotSquare();
        }

        /// <summary>
        /// Gets a value indicating whether the matrix has any complex-valued eigenvalues.
        /// </summary>
        public bool HasComplexEigenvalues {
            get {
                Decompose();
                return this.hasComplexEigenvalues;
            }
            protected set {
                this.hasComplexEigenvalues = value;
            }
        }

        /// <summary>
        /// Gets the eigenvectors of the matrix.
        /// </summary>
        /// <returns>
        /// The eigenvector.
        /// </returns>
        public Matrix<T> Eigenvectors {
            get {
                Decompose();
                return this.eigenvectors;
            }
            protected set {
                this.eigenvectors = value;
            }
        }

        /// <summary>
        /// Gets the eigenvalues.
        /// </summary>
        public Vector<T> Eigenvalues {
            get {
                Decompose();
                return this.eigenvalues;
            }
            protected set {
                this.eigenvalues = value;
            }
        }

        /// <summary>
        /// Gets the determinant of this matrix.
        /// </summary>
        public override T GetDeterminant() {
            Decompose();
            // The determinant equals the product of all eigenvalues, counted with multiplicity.
            return Eigenvalues.Product();
        }

        /// <summary>
        /// Gets the inverse of this matrix.
        /// </summary>
        /// <param name="overwrite">
        /// true to allow the method to overwrite elements of this decomposition to 
        /// save memory; otherwise, false.
        /// </param>
        /// <returns>
        /// Matrix that is inverse of this matrix.
        /// </returns>
        public override Matrix<T> GetInverse(bool overwrite) {
            // Inversion and solving delegate to the base matrix rather than using the
            // eigenvectors, so the eigen decomposition is not used for them.
            return base.BaseMatrix.GetInverse();
        }

        /// <summary>
        /// Left division of this matrix with the argument.
        /// </summary>
        /// <param name="operation">
        /// Whether to transpose this matrix.
        /// </param>
        /// <param name="rightHandSide">
        /// Matrix on the right-hand side.
        /// </param>
        /// <returns>
        /// Result of left division of this matrix and argument matrix.
        /// </returns>
        public override Vector<T> SolveInto(TransposeOperation operation,
            Vector<T> rightHandSide, Vector<T> result) {
            return base.BaseMatrix.SolveInto(operation, rightHandSide, result);
        }

        /// <summary>
        /// Left division of this matrix with the argument.
        /// </summary>
        /// <param name="operation">
        /// Whether to transpose this matrix.
        /// </param>
        /// <param name="rightHandSide">
        /// Right hand side matrix.
        /// </param>
        /// <returns>
        /// Result of left division of this matrix and argument matrix.
        /// </returns>
        public override Matrix<T> SolveInto(TransposeOperation operation,
            Matrix<T> rightHandSide, Matrix<T> result) {
            return base.BaseMatrix.SolveInto(operation, rightHandSide, result);
        }

        /// <summary>
        /// Gets the factors of the eigenvalue decomposition.
        /// </summary>
        public override System.Collections.ObjectModel.ReadOnlyCollection<Matrix<T>> Factors {
            // No factor list is offered, since an eigendecomposition is not returned as matrices
            // whose product is the original here.
            get { throw new NotSupportedException(); }
        }
    }
}
