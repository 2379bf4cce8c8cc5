/*
 * Computes the eigenvalues and eigenvectors of a dense square matrix once, on the first call to
 * Decompose, and stores them through the base class properties. A core routine returns the
 * eigenvalues as separate real and imaginary vectors and the eigenvectors as one real matrix. The
 * code then builds a complex eigenvector matrix from these, marks the matrix singular if an
 * eigenvalue is exactly zero, and separately exposes only the real eigenvalues with their columns.
 * Once Done is set, later calls return immediately.
 */
using System;
using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>Encapsulates the Eigenvalue decomposition of a matrix.</summary>
    internal class EigenvalueFactorization<T> : EigenvalueDecomposition<T>
    {
        #region Private Fields

        DenseMatrix<T> mx;

        #endregion Private Fields

        #region Constructors

        /// <summary>Creates an Eigenvalue decomposition from a real matrix, and
        /// determines whether to overwrite the specified matrix.</summary>
        /// <param name="matrix">The real matrix to decompose.</param>
        /// <param name="overwrite"><see langword="true"/> to overwrite <paramref name="matrix"/>;
        /// otherwise, <see langword="false"/>.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public EigenvalueFactorization(DenseMatrix<T> matrix, bool overwrite)
            : base(matrix, overwrite)
        {
            CC.O((object)matrix, "matrix");
            CC.O((BN)matrix, "matrix");

            mx = matrix;
        }
        #endregion Constructors

        #region Code

        #region Decompose

        /// <summary>Performs the decomposition and sets the <see cref="Done"/> property to
        /// <see langword="true"/>.</summary>
        /// <inheritdoc/>
        public override void Decompose()
        {
            if (Done)
            {
                return;
            }

            // With Overwrite the routine works directly in the caller's matrix and destroys its
            // contents; otherwise a clone is decomposed and BaseMatrix is left unchanged.
            DenseMatrix<T> overwrittenMatrix;
            if (Overwrite)
            {
                overwrittenMatrix = (DenseMatrix<T>)BaseMatrix;
            }
            else
            {
                overwrittenMatrix = (DenseMatrix<T>)BaseMatrix.Clone();
            }

            // The row count is used as the order of every buffer, so the matrix is expected to be
            // square.
            int size = overwrittenMatrix.RowCount;

            // allocate a matrix for the eigenvectors
            var eigenvectors = Matrix.Create<T>(size, size);
            var realParts = Vector.Create<T>(size);
            var imaginaryParts = Vector.Create<T>(size);

            int info;
            // The core routine fills realParts, imaginaryParts and eigenvectors; a nonzero info is
            // reported as non-convergence, and no property has been set at that point.
            CoreImplementations<T>.Decompositions.EigenvalueDecompose('N', 'V',
                size, overwrittenMatrix.Storage, realParts.Storage.AsArray1D(),
                imaginaryParts.Storage.AsArray1D(), eigenvectors.Storage, eigenvectors.Storage, out info);
            if (info != 0)
            {
                throw new InvalidOperationException("The eigenvalue computation did not converge.");
            }

            // Check for a zero eigenvalue
            for (int i = 0; i < size; i++)
            {
                // Only an exact zero in both parts marks the matrix singular; a tiny but nonzero
                // eigenvalue does not.
                if (Operations<T>.IsZero(realParts.GetValue(i)) &&
                    Operations<T>.IsZero(imaginaryParts.GetValue(i)))
                {
                    SetSingular();
                    break;
                }
            }

            RawEigenvectors = eigenvectors;
            ComplexEigenvalues = new ComposedComplexVector<T>(realParts, imaginaryParts);
            var complexEigenvectors = Matrix.Create<Complex<T>>(size, size);
            // A nonzero imaginary part at column j is read as the first eigenvalue of a conjugate
            // pair whose vector has its real part in column j and its imaginary part in column
            // j+1. For example, entries 0.5 and 0.3 in row k give 0.5+0.3i in column j and
            // 0.5-0.3i in column j+1.
            for (int j = 0; j < size; j++)
            {
                // Real eigenvalue
                if (Operations<T>.IsZero(imaginaryParts.GetValue(j)))
                {
                    for (int k = 0; k < eigenvectors.RowCount; k++)
                    {
                        complexEigenvectors.SetValue(new Complex<T>(eigenvectors.GetValue(k, j)), k, j);
                    }
                }
                else
                {
                    for (int k = 0; k < eigenvectors.RowCount; k++)
                    {
                        T one = eigenvectors.GetValue(k, j);
                        T two = eigenvectors.GetValue(k, j + 1);
                        complexEigenvectors.SetValue(new Complex<T>(one, two), k, j);
                        complexEigenvectors.SetValue(new Complex<T>(one, Operations<T>.Negate(two)), k, j + 1);
                    }
                    // Skips the partner column, which was already filled for the conjugate
                    // eigenvalue.
                    j++;
                }
            }

            ComplexEigenvectors = complexEigenvectors;

            // Get number of real eigenvalues
            int count = 0;
            // Counts eigenvalues with a zero imaginary part, to size the real-only results.
            for (int i = 0; i < realParts.Length; i++)
            {
                if (Operations<T>.IsZero(imaginaryParts.GetValue(i)))
                {
                    count++;
                }
            }

            // Are all eigenvalues real?
            if (count == realParts.Length)
            {
                HasComplexEigenvalues = false;
                Eigenvalues = realParts;
                Eigenvectors = eigenvectors;
            }
            // There are complex eigenvalues
            else
            {
                HasComplexEigenvalues = true;
                // Keeps only the real eigenvalues and their eigenvector columns, in their original
                // order; for eigenvalues 2, 1+i, 1-i and 3 this gives Eigenvalues [2, 3] with
                // columns 0 and 3.
                var dvrealEig = Vector.Create<T>(count);
                var dmrealEigVec = Matrix.Create<T>(eigenvectors.RowCount, count);
                count = 0;
                for (int i = 0; i < realParts.Length; i++)
                {
                    if (Operations<T>.IsZero(imaginaryParts.GetValue(i)))
                    {
                        dvrealEig[count] = realParts.GetValue(i);
                        eigenvectors.GetColumn(i).CopyTo(dmrealEigVec.GetColumn(count));

                        count++;
                    }
                }

                Eigenvalues = dvrealEig;
                Eigenvectors = dmrealEigVec;
            }

            // Set last, so a computation that throws is run again on the next call.
            Done = true;
        }

        #endregion Decompose

        #endregion Code
    }
}
