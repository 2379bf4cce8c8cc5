using Extreme.Mathematics.Generic.LinearAlgebra;

namespace Extreme.Mathematics.LinearAlgebra {
    /// <summary>
    /// Provides the base class for generalized eigenvalue decompositions of two-matrix-sets.
    /// </summary>
    public abstract class GeneralizedEigenvalueDecomposition<T> : GeneralizedDecomposition<T> {
        private Matrix<T> _eigenvectors;
        private Vector<T> _eigenvalues;
        private Vector<T> _eigenvalueNumerators;
        private Vector<T> _eigenvalueDenominators;

        /// <summary>
        /// The base class does not set this flag; it keeps its default false unless a derived class
        /// sets it.
        /// </summary>
        private bool _hasComplexEigenvalues;
        private Matrix<T> _rawEigenvectors;
        private Vector<Complex<T>> _complexEigenvalues;
        private Vector<Complex<T>> _complexEigenvalueNumerators;
        private Matrix<Complex<T>> _complexEigenvectors;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralizedEigenvalueDecomposition{T}"/> class.
        /// </summary>
        protected GeneralizedEigenvalueDecomposition(Matrix<T> matrix1, Matrix<T> matrix2, bool overwrite)
            : base(matrix1, matrix2, overwrite) {
            AssertHelpers.ArgumentNotNull(matrix1, "matrix1");
            AssertHelpers.ArgumentNotNull(matrix2, "matrix2");
            // Both matrices must agree, as checked by AssertArgumentsEqual; the base constructor
            // runs before these checks.
            AssertHelpers.AssertArgumentsEqual(matrix1, "matrix1", matrix2, "matrix2");
        }

        /// <summary>
        /// Gets a value indicating whether the decomposition includes complex eigenvalues and eigenvectors.
        /// </summary>
        public bool HasComplexEigenvalues {
            get {
                // Every getter calls Decompose first, so the backing field is read only after the
                // decomposition has run.
                Decompose();
                return _hasComplexEigenvalues;
            }
            protected set {
                _hasComplexEigenvalues = value;
            }
        }

        /// <summary>
        /// Gets a matrix of eigenvectors that correspond to the eigenvalues.
        /// </summary>
        /// 
        /// <remarks>
        /// <para>
        /// The matrix that was decomposed must be a square matrix.
        /// </para>
        /// </remarks>
        public Matrix<T> Eigenvectors {
            get {
                Decompose();
                return _eigenvectors;
            }
            protected set {
                _eigenvectors = value;
            }
        }

        /// <summary>
        /// Gets a vector of (generalized) eigenvalues.
        /// </summary>
        /// 
        /// <remarks>
        /// <para>
        /// The matrix that was decomposed must be a square matrix.
        /// </para>
        /// </remarks>
        public Vector<T> Eigenvalues {
            get {
                Decompose();
                return _eigenvalues;
            }
            protected set {
                _eigenvalues = value;
            }
        }


        /// <summary>
        /// Gets a vector of (generalized) eigenvalue numerators.
        /// </summary>
        public Vector<T> EigenvalueNumerators {
            get {
                Decompose();
                return _eigenvalueNumerators;
            }
            protected set {
                _eigenvalueNumerators = value;
            }
        }

        /// <summary>
        /// Gets a vector of (generalized) eigenvalue denominators.
        /// </summary>
        public Vector<T> EigenvalueDenominators {
            get {
                Decompose();
                return _eigenvalueDenominators;
            }
            protected set {
                _eigenvalueDenominators = value;
            }
        }

        /// <summary>
        /// Fallback for derived classes that leave the complex members unset: the real results are
        /// wrapped with a null imaginary part, and only fields that are still null are filled.
        /// </summary>
        private void DeriveComplexEigenpairs() {
            Decompose();
            if (_complexEigenvalues == null) {
                // Reads through the public Eigenvalues property, which calls Decompose again; that
                // is needed if a derived class set only the real results.
                _complexEigenvalues = new ComposedComplexVector<T>(Eigenvalues, null);
            }
            if (_complexEigenvalueNumerators == null) {
                _complexEigenvalueNumerators = new ComposedComplexVector<T>(EigenvalueNumerators, null);
            }
            if (_complexEigenvectors == null) {
                _complexEigenvectors = new ComposedComplexMatrix<T>(Eigenvectors, null);
            }
            if (_rawEigenvectors == null) {
                // With no complex pairs to convert, the raw eigenvectors are the real eigenvectors
                // themselves.
                _rawEigenvectors = Eigenvectors;
            }
        }

        /// <summary>
        /// Gets a vector of complex (generalized) eigenvalue numerators.
        /// </summary>
        public Vector<Complex<T>> ComplexEigenvalueNumerators {
            get {
                DeriveComplexEigenpairs();
                return _complexEigenvalueNumerators;
            }
            protected set {
                _complexEigenvalueNumerators = value;
            }
        }

        /// <summary>
        /// Gets a vector of complex (generalized) eigenvalues.
        /// </summary>
        public Vector<Complex<T>> ComplexEigenvalues {
            get {
                DeriveComplexEigenpairs();
                return _complexEigenvalues;
            }
            protected set {
                _complexEigenvalues = value;
            }
        }

        /// <summary>
        /// Gets the matrix that contains the complex (generalized) eigenvectors as columns.
        /// </summary>
        public Matrix<Complex<T>> ComplexEigenvectors {
            get {
                DeriveComplexEigenpairs();
                return _complexEigenvectors;
            }
            protected set {
                _complexEigenvectors = value;
            }
        }

        /// <summary>
        /// Gets the eigenvectors before conversion of complex value pairs.
        /// </summary>
        public Matrix<T> RawEigenvectors {
            get {
                DeriveComplexEigenpairs();
                return _rawEigenvectors;
            }
            protected set {
                _rawEigenvectors = value;
            }
        }
    }
}
