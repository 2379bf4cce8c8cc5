/*
 * Computes the eigenvalues and eigenvectors of a symmetric matrix once and derives from them the
 * determinant, inverse, condition number, rank, solutions of linear systems and a three-matrix
 * factorization. Decompose returns at once after its first run because of the Done flag, and every
 * other member calls it first, so they can be used in any order. The eigenvectors become a dense
 * column-major matrix created from the storage that is passed to the native routine. If the
 * smallest eigenvalue magnitude is zero, the decomposition is marked singular, and GetInverse and
 * both SolveInto overloads then throw.
 */
using System.Collections.ObjectModel;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
namespace Extreme
{
    class SymmetricEigenvalueDecomposition<T>
        : EigenvalueDecomposition<T>
    {
        /// <summary>
        /// The overwrite flag decides whether Decompose works on this matrix's own storage or on a
        /// clone of it.
        /// </summary>
        public SymmetricEigenvalueDecomposition(SymmetricMatrix<T> matrix, bool overwrite) : base(matrix, overwrite) {
            Contract.O(matrix, "matrix");
        }

        public override void Decompose() {
            if (Done) {
                return;
            }
            var matrix = BaseMatrix as SymmetricMatrix<T>;
            // Overwrite chooses whether the routine receives BaseMatrix's own storage or the
            // storage of a clone.
            if (Overwrite) {
                matrix = (SymmetricMatrix<T>)BaseMatrix;
            }
            else {
                matrix = (SymmetricMatrix<T>)BaseMatrix.Clone();
            }
            int n = matrix.RowCount;
            int info;
            // This is created before the routine runs, from the same storage array that the
            // routine receives, and it becomes Eigenvectors.
            DenseMatrix<T> denseMatrix = Matrix.Create<T>(n, n, matrix.Storage, MatrixElementOrder.ColumnMajor, ArrayMutability.MutableValues);
            DenseVector<T> vector = Vector.Create<T>(n);
            CoreImplementations<T>.Decompositions.SymmetricEigenvalueDecompose('V', matrix.SG.StoredTriangle, n, matrix.Storage, vector.Storage.Values, out info);
            // For example, eigenvalues 3, 0 and -2 have a smallest magnitude of 0, so the matrix
            // is flagged singular.
            if (Operations<T>.IsZero(Vector.AbsoluteMin(vector))) {
                SetSingular();
            }
            Eigenvalues = vector;
            Eigenvectors = denseMatrix;
            HasComplexEigenvalues = false;
            Done = true;
        }

        /// <summary>
        /// The determinant equals the product of the eigenvalues; for example, eigenvalues 2 and -3
        /// give -6.
        /// </summary>
        public override T GetDeterminant() {
            Decompose();
            return Eigenvalues.Product();
        }

        /// <summary>
        /// The inverse is built as the sum over i of (1/λi)·vi·viᵀ, using column i of Eigenvectors.
        /// A singular matrix throws, because a zero eigenvalue has no reciprocal.
        /// </summary>
        public override Matrix<T> GetInverse(bool overwrite) {
            Decompose();
            if (IsSingular()) {
                throw new MatrixSingularException();
            }
            Vector<T> eigenvalues = Eigenvalues;
            Matrix<T> eigenvectors = Eigenvectors;
            var symmetricMatrix = Matrix.CreateSymmetric<T>(eigenvalues.Length);
            for (int i = 0; i < eigenvalues.Length; i++) {
                symmetricMatrix.AddOuterProduct(Operations<T>.Reciprocal(eigenvalues[i]), eigenvectors.GetColumn(i));
            }
            return symmetricMatrix;
        }

        public override T EstimateConditionNumber() {
            Decompose();
            Vector<T> eigenvalues = Eigenvalues;
            // The ratio of the largest to the smallest eigenvalue in magnitude; e.g. eigenvalues -4
            // and 2 give 4 / 2 = 2.
            return Operations<T>.Divide(eigenvalues.AbsoluteMax(), eigenvalues.AbsoluteMin());
        }

        /// <summary>
        /// Counts the eigenvalues whose magnitude is not below the tolerance; for example,
        /// eigenvalues 5, 1e-20 and -2 with tolerance 1e-10 give rank 2.
        /// </summary>
        public override int Rank(T tolerance) {
            Decompose();
            int num = 0;
            Vector<T> eigenvalues = Eigenvalues;
            // A negative tolerance selects the default eps * n * largest eigenvalue magnitude.
            if (Operations<T>.Sign(tolerance) < 0)
                tolerance = Operations<T>.Multiply(Operations<T>.Multiply(Operations<T>.Epsilon,
                    Operations<T>.FromInt32(eigenvalues.Length)), eigenvalues.AbsoluteMax());
            for (int i = 0; i < eigenvalues.Length; i++) {
                if (!Operations<T>.LessThan(Operations<T>.Abs(eigenvalues[i]), tolerance)) {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// The right-hand side length must equal the row count. The solution comes from A = V·D·Vᵀ,
        /// which gives x = V·D⁻¹·Vᵀ·b.
        /// </summary>
        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result) {
            Contract.O(this, null);
            Contract.O(rightHandSide, "rightHandSide");
            if (base.BaseMatrix.RowCount != rightHandSide.Length) {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            }
            Decompose();
            if (IsSingular()) {
                throw new MatrixSingularException();
            }
            Vector<T> eigenvalues = Eigenvalues;
            Matrix<T> eigenvectors = Eigenvectors;
            // Solves in three steps: multiply the right-hand side by the transposed eigenvectors,
            // divide by the eigenvalues, then multiply back with the opposite transpose. A equals
            // its conjugate transpose, so None acts as ConjugateTranspose and Conjugate as Transpose.
            if ((operation & TransposeOperation.Transpose) == 0)
                operation ^= TransposeOperation.ConjugateTranspose;
            result = LinearOperator<T>.MultiplyInto(eigenvectors, operation, rightHandSide, result);
            // This divides each entry by its eigenvalue; for example, entries 6 and -4 with
            // eigenvalues 3 and 2 become 2 and -2.
            Vector<T> v = result.ElementwiseDivideInPlace(eigenvalues);
            // result is both the input and the output of this final product.
            return LinearOperator<T>.MultiplyInto(eigenvectors, operation ^ TransposeOperation.ConjugateTranspose, result, result);
        }

        /// <summary>
        /// This applies the same three steps as the vector overload to every column of the
        /// right-hand side, which must have as many rows as the matrix.
        /// </summary>
        public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result) {
            Contract.O(this, null);
            Contract.O(rightHandSide, "rightHandSide");
            if (base.BaseMatrix.RowCount != rightHandSide.RowCount) {
                throw Error.O("rightHandSide");
            }
            Decompose();
            if (IsSingular()) {
                throw new MatrixSingularException();
            }
            Vector<T> eigenvalues = Eigenvalues;
            Matrix<T> eigenvectors = Eigenvectors;
            if ((operation & TransposeOperation.Transpose) == 0)
                operation ^= TransposeOperation.ConjugateTranspose;
            result = LinearOperator<T>.MultiplyInto(eigenvectors, operation, rightHandSide, result);
            // This divides row i by eigenvalue i, which matches dividing entry i of each column in
            // the vector case.
            result.UnscaleRowsInPlace(eigenvalues);
            return LinearOperator<T>.MultiplyInto(eigenvectors, operation ^ TransposeOperation.ConjugateTranspose, result, result);
        }

        public override ReadOnlyCollection<Matrix<T>> Factors {
            get {
                Decompose();
                // The factors V, D, Vᵀ, whose product is the matrix, are built on first access and
                // the same collection is returned afterwards.
                if (factors == null) {
                    Matrix<T>[] factorArray = new Matrix<T>[] {
                        Eigenvectors,
                        Matrix.CreateDiagonal<T>(Eigenvalues),
                        Eigenvectors.Transpose()
                    };
                    factors = new ReadOnlyCollection<Matrix<T>>(factorArray);
                }
                return factors;
            }
        }
        /// <summary>
        /// This is the cached factor collection, which stays null until Factors is first read.
        /// </summary>
        private ReadOnlyCollection<Matrix<T>> factors;
    }
}
