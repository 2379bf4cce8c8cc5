/*
 * Computes a QR factorization of a complex matrix in compact form: R sits in and above the
 * diagonal of one dense matrix, the Householder reflector vectors sit below it, and one scalar per
 * reflector is kept in a separate vector. Decompose runs once, guarded by the Done flag, and the
 * members that need the factors call it first. It fills the base-class R factors and an identity
 * column permutation, and wraps Q twice, as full and thin, in the nested OrthogonalFactorMatrix.
 * That wrapper never stores Q for products and solves; it applies the reflectors through the core
 * QR routines and builds and caches an explicit Q only when element values or the inverse are
 * requested.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;
    using System;

    internal sealed class ComplexQRDecomposition<T> : QRDecomposition<Complex<T>>
    {
        /// <summary>
        /// Holds R and the reflector vectors after Decompose; when overwriting is allowed and the
        /// base matrix is dense, this is the caller's matrix itself, so its contents are replaced.
        /// </summary>
        private DenseMatrix<Complex<T>> factors;
        /// <summary>
        /// One scalar per reflector, min(rows, columns) entries; a zero scalar stands for an
        /// identity reflector.
        /// </summary>
        private DenseVector<Complex<T>> householderScalars;
        private T singularityTolerance;

        public ComplexQRDecomposition(DenseMatrix<Complex<T>> matrix, bool overwriteBaseMatrix) : base(matrix, overwriteBaseMatrix)
        {
            // Replaced below once the matrix is known to be non-null.
            this.singularityTolerance = Operations<T>.Epsilon;
            if (matrix == null)
            {
                throw new ArgumentNullException("matrix");
            }
            // The tolerance is row count times epsilon, an absolute threshold that is not scaled
            // by the size of the entries; with 100 rows it is 100 * epsilon.
            this.singularityTolerance = Operations<T>.Multiply(Operations<T>.FromInt32(matrix.RowCount), Operations<T>.Epsilon);
        }

        public override void Decompose()
        {
            // Repeated calls reuse the stored factors and scalars instead of factoring again.
            if (base.Done)
            {
                return;
            }
            if (null == this.factors)
            {
                if (this.BaseMatrix is DenseMatrix<Complex<T>> && base.Overwrite)
                {
                    this.factors = (DenseMatrix<Complex<T>>)this.BaseMatrix;
                }
                else
                {
                    this.factors = this.BaseMatrix.ToDenseMatrix();
                }
            }
            Array2D<Complex<T>> storage = this.factors.EG();
            // A 5 x 3 matrix has min(5, 3) = 3 reflectors, so 3 scalars.
            this.householderScalars = Vector.Create<Complex<T>>(Math.Min(this.factors.RowCount, this.factors.ColumnCount));
            int info;
            CoreImplementations<T>.Decompositions.QRDecompose(this.factors.RowCount, this.factors.ColumnCount, storage, this.householderScalars.Storage.AsArray1D(), out info);
            // The factorization does not pivot, so the column permutation is the identity.
            base.ColumnPermutation = new Permutation(this.factors.ColumnCount);
            this.factors.EG(storage);
            // The matrix is marked singular when the smallest magnitude on R's main diagonal is at
            // or below the tolerance.
            if (Operations<T>.LessThanOrEqual(Vector.AbsoluteMin(this.factors.GetDiagonal(0)), this.singularityTolerance))
            {
                base.SetSingular();
            }
            // R keeps the full rows x columns shape, with zeros below the diagonal.
            Matrix<Complex<T>> matrix = Matrix.ExtractUpperTriangle(this.factors);
            base.UpperTriangularFactor = matrix;
            // For a tall 5 x 3 matrix the trimmed factor is R's leading 3 x 3 block; for a wide
            // matrix R already has only min(rows, columns) rows, so it is reused as is.
            if (this.factors.RowCount >= this.factors.ColumnCount)
            {
                base.TrimmedUpperTriangularFactor = Matrix.ExtractUpperTriangle(this.factors, this.factors.ColumnCount, this.factors.ColumnCount, MatrixDiagonal.NonUnitDiagonal);
            }
            else
            {
                base.TrimmedUpperTriangularFactor = matrix;
            }
            // Both Q wrappers share this decomposition's factors and compute nothing until used.
            base.OrthogonalFactor = new OrthogonalFactorMatrix(this, false);
            base.ThinOrthogonalFactor = new OrthogonalFactorMatrix(this, true);
            base.Done = true;
        }

        public override Complex<T> GetDeterminant()
        {
            CC.O(this, null);
            this.Decompose();
            // The determinant is the product of R's diagonal times those of the reflectors: a
            // reflector with scalar tau has determinant -tau/conj(tau), and 1 when tau is zero.
            Complex<T> determinant = this.factors.GetDiagonal(0).Product();
            for (int k = 0; k < this.householderScalars.Length; k++)
            {
                Complex<T> tau = this.householderScalars[k];
                if (tau != Operations<Complex<T>>.Zero)
                {
                    determinant = -determinant * tau / tau.Conjugate();
                }
            }
            return determinant;
        }

        /// <summary>
        /// Represents Q implicitly through the reflectors; it is read-only, so element writes are
        /// refused.
        /// </summary>
        private class OrthogonalFactorMatrix : Matrix<Complex<T>>
        {
            private ComplexQRDecomposition<T> decomposition;
            /// <summary>
            /// Explicit dense form of Q, null until ToArray or GetInverse first needs it and reused
            /// after that.
            /// </summary>
            private DenseMatrix<Complex<T>> explicitMatrix;

            // The thin factor of a tall matrix keeps Q's leading min(rows, columns) columns.
            public OrthogonalFactorMatrix(ComplexQRDecomposition<T> qrDecomposition, bool thin) : base(qrDecomposition.BaseMatrix.RowCount, thin ? Math.Min(qrDecomposition.BaseMatrix.RowCount, qrDecomposition.BaseMatrix.ColumnCount) : qrDecomposition.BaseMatrix.RowCount, ArrayAttributes.Default | ArrayAttributes.Full)
            {
                this.decomposition = qrDecomposition;
            }

            /// <summary>
            /// Overwrites the vector with Q, or its conjugate transpose, times it by treating it as
            /// a single-column matrix and applying the min(rows, columns) reflectors.
            /// </summary>
            private DenseVector<Complex<T>> MultiplyInPlace(TransposeOperation transpose, DenseVector<Complex<T>> vector)
            {
                CC.O(vector, "vector");
                // The vector length is checked against the row count of the base matrix.
                CC.O(vector, this.decomposition.BaseMatrix.RowCount, "vector");
                this.decomposition.Decompose();
                int info;
                Array1D<Complex<T>> storage = vector.EG();
                CoreImplementations<T>.Decompositions.QRUnitaryMultiply(MatrixOperationSide.Left, transpose, vector.Length, 1, Math.Min(this.decomposition.factors.ColumnCount, this.decomposition.factors.RowCount), this.decomposition.factors.Storage, this.decomposition.householderScalars.Storage.AsArray1D(), storage.AsArray2DFrom(0, vector.Length), out info);
                vector.EG(storage);
                return vector;
            }

            /// <summary>
            /// Copies the matrix into the result when that is dense, or into a new dense matrix,
            /// applies Q to that copy from the given side in place, and copies the outcome back
            /// into the result.
            /// </summary>
            private Matrix<Complex<T>> Multiply(MatrixOperationSide side, TransposeOperation transpose, Matrix<Complex<T>> matrix, Matrix<Complex<T>> result)
            {
                int workSize;
                if (matrix == null)
                {
                    throw new ArgumentNullException("matrix");
                }
                if (side == MatrixOperationSide.Left)
                {
                    // A left product needs as many rows as Q; a right product needs as many
                    // columns as Q has rows.
                    if (matrix.RowCount != this.decomposition.BaseMatrix.RowCount)
                    {
                        throw CN.O("matrix");
                    }
                    workSize = 0x20 * matrix.ColumnCount;
                }
                else
                {
                    if (matrix.ColumnCount != this.decomposition.BaseMatrix.RowCount)
                    {
                        throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
                    }
                    workSize = 0x20 * matrix.RowCount;
                }
                this.decomposition.Decompose();
                Complex<T>[] workspace = new Complex<T>[workSize];
                DenseMatrix<Complex<T>> denseResult = result as DenseMatrix<Complex<T>>;
                if (null == denseResult)
                {
                    denseResult = Matrix.Create<Complex<T>>(matrix.RowCount, matrix.ColumnCount);
                }
                matrix.CopyTo(denseResult);
                int info;
                // Column-major storage is passed to the core routine as it is.
                if (denseResult.ElementOrder == MatrixElementOrder.ColumnMajor)
                {
                    CoreImplementations<T>.Decompositions.QRUnitaryMultiply(side, transpose, denseResult.RowCount, denseResult.ColumnCount, Math.Min(this.decomposition.factors.ColumnCount, this.decomposition.factors.RowCount), this.decomposition.factors.Storage, this.decomposition.householderScalars.Storage.AsArray1D(), denseResult.Storage, out info);
                }
                else
                {
                    // Read column-major, a row-major buffer holds the transpose with rows and
                    // columns swapped, so the side is swapped, the transpose flag toggled and the
                    // dimensions passed in reverse order.
                    side = (side == MatrixOperationSide.Left) ? MatrixOperationSide.Right : MatrixOperationSide.Left;
                    transpose = (transpose == TransposeOperation.None) ? TransposeOperation.ConjugateTranspose : TransposeOperation.None;
                    CoreImplementations<T>.Decompositions.QRUnitaryMultiply(side, transpose, denseResult.ColumnCount, denseResult.RowCount, Math.Min(this.decomposition.factors.ColumnCount, this.decomposition.factors.RowCount), this.decomposition.factors.Storage, this.decomposition.householderScalars.Storage.AsArray1D(), denseResult.Storage, out info);
                }
                return denseResult.CopyTo(result);
            }

            protected override Vector<Complex<T>> MultiplyAsLeftCore(TransposeOperation transpose, Vector<Complex<T>> right, Vector<Complex<T>> result)
            {
                // When the result has a dense form the input is copied into it; otherwise the
                // input's dense form is worked on directly.
                DenseVector<Complex<T>> vector = result.AsDenseVector();
                if (vector == null)
                {
                    vector = right.AsDenseVector();
                }
                else
                {
                    right.CopyTo(vector);
                }
                this.MultiplyInPlace(transpose, vector);
                return vector.CopyTo(result);
            }

            protected override Matrix<Complex<T>> MultiplyAsLeftCore(TransposeOperation transpose, Matrix<Complex<T>> right, Matrix<Complex<T>> result)
            {
                return this.Multiply(MatrixOperationSide.Left, transpose, right, result);
            }

            public override Vector<Complex<T>> SolveInto(TransposeOperation operation, Vector<Complex<T>> rightHandSide, Vector<Complex<T>> result)
            {
                // The inverse of a unitary Q is its conjugate transpose, so a solve is a
                // multiplication; the XOR toggles the conjugate-transpose flag, so a plain solve
                // applies Q's conjugate transpose.
                result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);
                DenseVector<Complex<T>> vector = result.AsDenseVector();
                this.MultiplyInPlace(operation ^ TransposeOperation.ConjugateTranspose, vector);
                return vector.CopyTo(result);
            }

            public override Matrix<Complex<T>> SolveInto(TransposeOperation operation, Matrix<Complex<T>> rightHandSide, Matrix<Complex<T>> result)
            {
                // Same toggle as the vector solve, applied to every column of the right-hand side.
                return this.Multiply(MatrixOperationSide.Left, operation ^ TransposeOperation.ConjugateTranspose, rightHandSide, result);
            }

            private void EnsureExplicitMatrix()
            {
                if (this.explicitMatrix != null)
                {
                    return;
                }
                this.explicitMatrix = Matrix.Create<Complex<T>>(this.RowCount, this.ColumnCount);
                this.explicitMatrix.GetDiagonal().SetValue(Operations<Complex<T>>.One);
                // Q is formed once by applying it to the identity (its leading columns for the thin
                // factor) in place, and then cached.
                this.Multiply(MatrixOperationSide.Left, TransposeOperation.None, explicitMatrix, explicitMatrix);
            }

            public override Complex<T>[] ToArray(MatrixElementOrder elementOrder)
            {
                this.EnsureExplicitMatrix();
                return this.explicitMatrix.ToArray(elementOrder);
            }

            public override Complex<T> GetDeterminant()
            {
                // A unitary matrix is nonsingular with condition number 1, so the members below
                // return constants; its determinant is the product of those of the reflectors:
                // -tau/conj(tau) for a scalar tau, and 1 when tau is zero.
                this.decomposition.Decompose();
                Complex<T> determinant = Operations<Complex<T>>.One;
                for (int k = 0; k < this.decomposition.householderScalars.Length; k++)
                {
                    Complex<T> tau = this.decomposition.householderScalars[k];
                    if (tau != Operations<Complex<T>>.Zero)
                    {
                        determinant = -determinant * tau / tau.Conjugate();
                    }
                }
                return determinant;
            }

            public override Matrix<Complex<T>> GetInverse(bool overwrite)
            {
                // Q's inverse is its conjugate transpose, formed from the cached explicit matrix.
                this.EnsureExplicitMatrix();
                return this.explicitMatrix.ConjugateTranspose();
            }

            public override Complex<T> EstimateConditionNumber()
            {
                return Operations<T>.One;
            }

            public override bool IsSingular()
            {
                return false;
            }

            public override int Rank(Complex<T> tolerance)
            {
                return this.decomposition.BaseMatrix.RowCount;
            }

            public override Complex<T> GetValue(int row, int column)
            {
                // Single elements cannot be read or written; ToArray gives the values through the
                // cached explicit matrix.
                throw new NotSupportedException();
            }

            public override void SetValue(Complex<T> value, int row, int column)
            {
                throw new InvalidOperationException();
            }

            public override bool IsElementWritable(int row, int column)
            {
                return false;
            }

            public override bool IsSparse
            {
                get
                {
                    return false;
                }
            }
        }
    }
}
