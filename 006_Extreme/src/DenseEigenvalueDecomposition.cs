/*
 * Computes the eigenvalues and the right eigenvector matrix of a dense square matrix with one call
 * to the core eigenvalue routine, then publishes the results in several shapes. Decompose works on
 * the base matrix's own storage when Overwrite is set and on a clone otherwise, and the Done flag
 * makes later calls return at once. From the real and imaginary eigenvalue parts it builds a
 * complex eigenvalue vector and a complex eigenvector matrix, and it flags the matrix singular
 * when an eigenvalue is exactly zero. Eigenvalues and Eigenvectors then expose only the real
 * eigenvalues and their columns.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal class DenseEigenvalueDecomposition<A> : Mathematics.Generic.LinearAlgebra.NonsymmetricEigenvalueDecomposition<A>
    {
        public DenseEigenvalueDecomposition(DenseMatrix<A> matrix, bool overwrite) :
            base(matrix, overwrite)
        {
            Contract.Ensure<ArgumentNullException>(matrix != null, "matrix");
            Contract.EnsureNotDisposed(matrix, "matrix");

            factorization = matrix;
        }

        public override void Decompose()
        {
            if (Done)
                return;

            DenseMatrix<A> matrixStorage;

            // With Overwrite set, the base matrix's own storage is handed to the core routine;
            // otherwise a clone is, so BaseMatrix itself is never passed.
            if (Overwrite)
                matrixStorage = (DenseMatrix<A>)BaseMatrix;
            else
                matrixStorage = (DenseMatrix<A>)BaseMatrix.Clone();

            int rowCount = matrixStorage.RowCount;

            int status;
            // Output buffers for n = rowCount: an n×n real eigenvector matrix, plus the real and
            // imaginary parts of the n eigenvalues.
            DenseMatrix<A> eigenvectorMatrix = Matrix.Create<A>(rowCount, rowCount);
            DenseVector<A> realComponent = Vector.Create<A>(rowCount);
            DenseVector<A> imaginaryComponent = Vector.Create<A>(rowCount);

            CoreImplementations<A>.Decompositions.EigenvalueDecompose(
                'N', 'V',
                rowCount, matrixStorage.Storage,
                realComponent.Storage.AsArray1D(),
                imaginaryComponent.Storage.AsArray1D(),
                eigenvectorMatrix.Storage, eigenvectorMatrix.Storage,
                out status);
            // Any nonzero status throws before a result property is set, so a failed call leaves
            // Done false.
            if (status != 0)
                throw new InvalidOperationException("The eigenvalue computation did not converge.");

            // The matrix is marked singular only when some eigenvalue has both its real part
            // and its imaginary part zero.
            for (int eigenIndex = 0; eigenIndex < rowCount; eigenIndex++)
            {
                if (Operations<A>.IsZero(realComponent.GetValue(eigenIndex))
                    && Operations<A>.IsZero(imaginaryComponent.GetValue(eigenIndex)))
                {
                    SetSingular();
                    break;
                }
            }

            RawEigenvectors = eigenvectorMatrix;
            ComplexEigenvalues = new ComposedComplexVector<A>(realComponent, imaginaryComponent);

            DenseMatrix<Complex<A>> tempComplexEigenvectors = Matrix.Create<Complex<A>>(rowCount, rowCount);

            // A zero imaginary part means a real eigenvalue, and its column is copied with zero
            // imaginary parts. Otherwise columns j and j+1 of the real matrix are read as the real
            // and imaginary parts of one vector: for entries 0.5 and 2 in row r, column j gets
            // 0.5+2i and column j+1 gets its conjugate 0.5−2i.
            for (int idxComplexEigenvectors = 0; idxComplexEigenvectors < rowCount;
                idxComplexEigenvectors++)
            {
                if (Operations<A>.IsZero(imaginaryComponent.GetValue(idxComplexEigenvectors)))
                {
                    for (int rowIndex = 0; rowIndex < eigenvectorMatrix.RowCount; rowIndex++)
                        tempComplexEigenvectors.SetValue(
                            new Complex<A>(eigenvectorMatrix.GetValue(rowIndex, idxComplexEigenvectors)),
                            rowIndex, idxComplexEigenvectors);
                }
                else
                {
                    for (int rowIndex = 0; rowIndex < eigenvectorMatrix.RowCount; rowIndex++)
                    {
                        A realPart = eigenvectorMatrix.GetValue(rowIndex, idxComplexEigenvectors);
                        A imPart = eigenvectorMatrix.GetValue(rowIndex, idxComplexEigenvectors + 1);
                        tempComplexEigenvectors.SetValue(new Complex<A>(realPart, imPart),
                            rowIndex, idxComplexEigenvectors);
                        tempComplexEigenvectors.SetValue(new Complex<A>(realPart, Operations<A>.Negate(imPart)),
                            rowIndex, idxComplexEigenvectors + 1);
                    }

                    // Skips j+1, whose column was already filled with the conjugate above; this
                    // relies on a complex eigenvalue at j being followed by its partner at j+1.
                    idxComplexEigenvectors++;
                }
            }

            ComplexEigenvectors = tempComplexEigenvectors;

            // Counts the real eigenvalues, which decides between exposing the buffers directly and
            // building compacted copies.
            int imagZeroCount = 0;
            for (int index = 0; index < realComponent.Length; index++)
            {
                if (Operations<A>.IsZero(imaginaryComponent.GetValue(index)))
                    imagZeroCount++;
            }

            if (imagZeroCount == realComponent.Length)
            {
                // When every eigenvalue is real, Eigenvalues and Eigenvectors are the same objects
                // as the real component and RawEigenvectors, not copies.
                HasComplexEigenvalues = false;
                Eigenvalues = realComponent;
                Eigenvectors = eigenvectorMatrix;
            }
            else
            {
                // Keeps only the real eigenvalues and their columns, in order. For eigenvalues 2,
                // 1+3i and 1−3i the count is 1, so Eigenvalues is [2] and Eigenvectors is the n×1
                // matrix holding column 0.
                HasComplexEigenvalues = true;
                DenseVector<A> temporaryRealEigenvalues = Vector.Create<A>(imagZeroCount);
                DenseMatrix<A> temporaryRealEigenvectors = Matrix.Create<A>(
                    eigenvectorMatrix.RowCount, imagZeroCount);

                imagZeroCount = 0;

                for (int index = 0; index < realComponent.Length; index++)
                {
                    if (Operations<A>.IsZero(imaginaryComponent.GetValue(index)))
                    {
                        temporaryRealEigenvalues[imagZeroCount] = realComponent.GetValue(index);
                        eigenvectorMatrix.GetColumn(index).CopyTo(temporaryRealEigenvectors.GetColumn(imagZeroCount));
                        imagZeroCount++;
                    }
                }

                Eigenvalues = temporaryRealEigenvalues;
                Eigenvectors = temporaryRealEigenvectors;
            }
            
            Done = true;
        }

        #region Variables

        private DenseMatrix<A> factorization;

        #endregion
    }
}
