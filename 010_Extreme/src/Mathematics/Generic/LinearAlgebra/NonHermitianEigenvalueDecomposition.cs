using System;
using System.Diagnostics.CodeAnalysis;
using Extreme.Mathematics.LinearAlgebra;




namespace Extreme.Mathematics.Generic.LinearAlgebra {
    /// <summary>
    /// Represents an eigen-decomposition for matrices with complex coefficients and
    /// which are not Hermitian.
    /// </summary>
    /// <remarks>
    /// <para>For
    /// non-Hermitian matrices, the resulting eigenvalues may have complex values. For Hermitian
    /// matrices, the eigenvalues will always be real. Also, the eigenvectors of a Hermitian
    /// matrix will always be orthogonal, but this is not generally the case for non-Hermitian
    /// matrices.
    /// </para>
    /// </remarks>
    [SuppressMessage("Microsoft.Interoperability", "CA1405:ComVisibleTypeBaseTypesShouldBeComVisible")]
    public class NonHermitianEigenvalueDecomposition<T> :
        EigenvalueDecomposition<Complex<T>> {
        private DenseMatrix<Complex<T>> matrix;

        /// <summary>
        ///  Initializes a new instance of the NonHermitianEigenvalueDecomposition class
        ///  for given matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        public NonHermitianEigenvalueDecomposition(DenseMatrix<Complex<T>> matrix,
            bool overwrite)
            : base(matrix, overwrite) {
            if (object.ReferenceEquals(matrix, null)) {
                throw new ArgumentNullException("matrix");
            }
            matrix.ThrowIfMatrixIfNotSquare();
            this.matrix = matrix;
        }

        /// <summary>
        /// Performs the decomposition.
        /// </summary>
        public override void Decompose() {
            if (Done) {
                return;
            }

            DenseMatrix<Complex<T>> dataMatrix;
            if (Overwrite) {
                // With Overwrite the base matrix storage itself is passed to the routine and its
                // contents are lost; otherwise a clone absorbs the changes.
                dataMatrix = (DenseMatrix<Complex<T>>)BaseMatrix;
            }
            else {
                dataMatrix = (DenseMatrix<Complex<T>>)BaseMatrix.Clone();
            }


            int size = dataMatrix.RowCount;
            int info;

            DenseMatrix<Complex<T>> vectors = Matrix.Create<Complex<T>>(size, size);
            DenseVector<Complex<T>> values = Vector.Create<Complex<T>>(size);

            // The 'N' and 'V' flags with the same storage passed twice request one set of
            // eigenvectors, which is written into vectors.
            CoreImplementations<T>.Decompositions.EigenvalueDecompose('N', 'V',
                size, dataMatrix.Storage, values.Storage.AsArray1D(),
                vectors.Storage, vectors.Storage, out info);
            if (info != 0) {
                throw new InvalidOperationException("The eigenvalue decomposition failed with status " + info + ".");
            }

            // A zero smallest eigenvalue magnitude marks the matrix singular.
            if (Operations<T>.IsZero(Vector.AbsoluteMin<T>(values))) {
                SetSingular();
            }

            this.Eigenvectors = vectors;
            this.Eigenvalues = values;

            Done = true;
        }

        /// <summary>
        /// Determines the rank of the matrix.
        /// </summary>
        /// <param name="tolerance">Tolerance for determining whether the magnitude
        /// of an eigenvalue is zero.</param>
        /// <returns>The rank of the matrix.</returns>
        public override int Rank(Complex<T> tolerance) {
            int rank = 0;
            // A negative tolerance selects the default eps * n * largest eigenvalue magnitude.
            if (Operations<T>.Sign(tolerance.Re) < 0)
                tolerance = Operations<T>.Multiply(Operations<T>.Multiply(Operations<T>.Epsilon,
                    Operations<T>.FromInt32(Eigenvalues.Length)), Vector.AbsoluteMax<T>(Eigenvalues));
            for (int i = 0; i < Eigenvalues.Length; i++) {
                // Only the real part of the complex tolerance is compared against eigenvalue
                // magnitudes, and Decompose is invoked through the Eigenvalues getter.
                if (Operations<T>.GreaterThanOrEqual(Eigenvalues[i].Magnitude, tolerance.Re)) {
                    rank++;
                }
            }
            return rank;
        }
    }
}
