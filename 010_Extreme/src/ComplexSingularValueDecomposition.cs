/*
 * Computes the singular value decomposition of a complex matrix through one call to the core SVD
 * routine, at most once, guarded by the Done flag. It works on a dense copy unless overwriting is
 * allowed and the base matrix is already dense. The real singular values are wrapped as a complex
 * vector built from them. Square left and right singular vector matrices are allocated together
 * when either set is requested.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;
    using System;

    internal class ComplexSingularValueDecomposition<T> : SingularValueDecomposition<Complex<T>>
    {
        public ComplexSingularValueDecomposition(DenseMatrix<Complex<T>> matrix, SingularValueDecompositionFactors requestedFactors, bool overwriteBaseMatrix) : base(matrix, requestedFactors, overwriteBaseMatrix)
        {
        }

        public override void Decompose()
        {
            if (base.Done)
            {
                return;
            }
            DenseMatrix<Complex<T>> baseMatrix = null;
            if (base.Overwrite)
            {
                baseMatrix = this.BaseMatrix as DenseMatrix<Complex<T>>;
            }
            if (baseMatrix == null)
            {
                baseMatrix = this.BaseMatrix.ToDenseMatrix();
            }
            int rowCount = baseMatrix.RowCount;
            int columnCount = baseMatrix.ColumnCount;
            // The count of singular values: a 4 x 6 matrix has min(4, 6) = 4.
            int length = Math.Min(rowCount, columnCount);
            Array2D<Complex<T>> leftStorage = Array2D<Complex<T>>.Empty;
            Array2D<Complex<T>> rightStorage = Array2D<Complex<T>>.Empty;
            T[] singularValues = new T[length];
            bool wantLeft = (base.RequestedFactors & SingularValueDecompositionFactors.LeftSingularVectors) == SingularValueDecompositionFactors.LeftSingularVectors;
            bool wantRight = (base.RequestedFactors & SingularValueDecompositionFactors.RightSingularVectors) == SingularValueDecompositionFactors.RightSingularVectors;
            if (wantLeft || wantRight)
            {
                DenseMatrix<Complex<T>> matrix = Matrix.Create<Complex<T>>(rowCount, rowCount);
                leftStorage = matrix.Storage;
                base.LeftSingularVectors = matrix;
            }
            if (wantLeft || wantRight)
            {
                DenseMatrix<Complex<T>> matrix2 = Matrix.Create<Complex<T>>(columnCount, columnCount);
                rightStorage = matrix2.Storage;
                // The storage receives the matrix whose conjugate transpose is exposed as the
                // right singular vectors.
                base.RightSingularVectors = matrix2.ConjugateTranspose();
            }
            // 'A' asks for all singular vector columns, 'N' for none.
            char jobu = (wantLeft || wantRight) ? 'A' : 'N';
            int info = 0;
            CoreImplementations<T>.Decompositions.SingularValueDecompose(jobu, rowCount, columnCount, baseMatrix.Storage, singularValues, leftStorage, rightStorage, out info);
            // A nonzero status stops the decomposition before any result is stored or Done is set.
            if (info != 0)
            {
                throw new ArithmeticException("The singular value decomposition did not complete (status " + info + ").");
            }
            base.SingularValues = new ComposedComplexVector<T>(Vector.Create<T>(length, singularValues, true, ArrayMutability.MutableStructure), null);
            // The last value is compared to zero exactly, with no tolerance; it is the smallest
            // when the values come in decreasing order.
            if (Operations<T>.IsZero(singularValues[singularValues.Length - 1]))
            {
                base.SetSingular();
            }
            base.Done = true;
        }
    }
}
