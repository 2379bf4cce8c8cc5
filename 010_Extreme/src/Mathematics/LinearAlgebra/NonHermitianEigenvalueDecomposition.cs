/*
 * Computes the eigenvalues and eigenvectors of a square dense complex matrix on first demand. The
 * constructor checks the matrix, and Decompose runs the native routine on the matrix itself or on
 * a clone, depending on Overwrite. It stores the results through the base class setters, which the
 * Eigenvalues and Eigenvectors getters read after calling Decompose.
 */
namespace Extreme.Mathematics.LinearAlgebra
{
    using System;
    using System.Security.Permissions;

    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Complex;
    using CoreImplementations;

    /// <summary>
    /// Represents the eigenvalue decomposition for non-Hermitian complex matrices.
    /// </summary>
    public class NonHermitianEigenvalueDecomposition : ComplexEigenvalueDecomposition
    {
        private ComplexDenseMatrix baseMatrix;

        /// <summary>
        /// Initializes a new instance of the <see cref="NonHermitianEigenvalueDecomposition"/> class.
        /// </summary>
        /// <param name="matrix">The matrix to be decomposed.</param>
        /// <param name="overwrite">Specifies whether the <paramref name="matrix"/> content may be overwritten with the decomposition.</param>
        public NonHermitianEigenvalueDecomposition(ComplexDenseMatrix matrix, bool overwrite)
            : base(matrix, overwrite)
        {
            if (object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }

            if (matrix.RowCount != matrix.ColumnCount)
            {
                throw Error.MatrixMustBeSquare("matrix");
            }

            this.baseMatrix = matrix;
        }

        /// <summary>
        /// Performs the decomposition.
        /// </summary>
        public override void Decompose()
        {
            if (Done)
            {
                return;
            }

            ComplexDenseMatrix matrix;

            // The routine receives matrix.Storage directly, so the caller's matrix is handed over
            // only when overwriting was allowed; otherwise a clone is used.
            if (Overwrite)
            {
                matrix = (ComplexDenseMatrix)BaseMatrix;
            }
            else
            {
                matrix = (ComplexDenseMatrix)BaseMatrix.Clone();
            }

            int n = matrix.RowCount;
            int info;

            var eigenVectors = ComplexMatrix.Create(n, n);
            var eigenValues = ComplexVector.Create(n);

            Decompositions.EigenvalueDecompose(
                'N',
                'V',
                n,
                matrix.Storage,
                eigenValues.Storage.AsArray1D(),
                eigenVectors.Storage,
                eigenVectors.Storage,
                out info);

            // A nonzero status throws before any result or Done is set, so a later call runs the
            // whole decomposition again.
            if (info != 0)
            {
                throw new InvalidOperationException("The eigenvalue decomposition failed with status " + info + ".");
            }

            // Only an exactly zero eigenvalue marks the matrix singular; a tiny nonzero one does
            // not.
            if (eigenValues.AbsoluteMin() == 0)
            {
                SetSingular();
            }

            Eigenvectors = eigenVectors;
            Eigenvalues = eigenValues;

            // Set last, so Done only becomes true once both results are stored.
            Done = true;
        }
    }
}
