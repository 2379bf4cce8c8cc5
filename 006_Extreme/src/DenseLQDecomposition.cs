/*
 * Factors a dense matrix as A = L·Q, with L lower triangular and Q orthogonal, through one call to
 * the core LQ routine. That call leaves L and the reflectors in the factored matrix and puts the
 * reflector scalars in a separate vector. Decompose runs once, guarded by Done, and sets the
 * lower-triangular and orthogonal factors. The nested matrix type stands for Q without forming it:
 * on each product or solve it applies the stored reflectors through the core multiply routine, and
 * it builds and caches an explicit Q only when elements or the inverse are requested.
 */
using System;
using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    internal sealed class DenseLQDecomposition<A>: LQDecomposition<A>
    {
        /// <summary>
        /// epsilon ends up as RowCount times the machine epsilon, for example 4ε for a 4-row
        /// matrix, and is the threshold for the singularity test in Decompose.
        /// </summary>
        public DenseLQDecomposition(DenseMatrix<A> matrix, bool overwrite) :
            base(matrix, overwrite)
        {
            epsilon = Operations<A>.Epsilon;
            Contract.Ensure<ArgumentNullException>(matrix != null, "matrix");
            epsilon = Operations<A>.Multiply(Operations<A>.FromInt32(matrix.RowCount), Operations<A>.Epsilon);
        }

        public override void Decompose()
        {
            if (Done)
                return;

            // Reuses a factorization that is already set. Otherwise it takes the base matrix
            // itself when that matrix is dense and Overwrite is set, or a dense copy when it is
            // not.
            if (object.ReferenceEquals(null, factorization))
            {
                if (BaseMatrix is DenseMatrix<A> && Overwrite)
                    factorization = (DenseMatrix<A>)BaseMatrix;
                else
                    factorization = BaseMatrix.ToDenseMatrix();
            }

            // One scalar per reflector, min(m, n) of them: a 3×5 matrix gets 3.
            scalars = Vector.Create<A>(Math.Min(factorization.RowCount, factorization.ColumnCount));

            Array2D<A> matrixStorage = factorization.GetStorage();

            // With no rows or no columns the core routine is not called; the factors come straight
            // from the empty matrix and Done is set.
            if (factorization.RowCount == 0 || factorization.ColumnCount == 0)
            {
                TriangularMatrix<A> lowerTriangle = Matrix.ExtractLowerTriangle(factorization);
                LowerTriangularFactor = lowerTriangle;
                TrimmedLowerTriangularFactor = lowerTriangle;
                LQOrthogonalFactor emptyFactor = new LQOrthogonalFactor(this, false);
                OrthogonalFactor = emptyFactor;
                ThinOrthogonalFactor = emptyFactor;
                Done = true;
                return;
            }

            int status;

            CoreImplementations<A>.Decompositions.LQDecompose(
                factorization.RowCount,
                factorization.ColumnCount,
                matrixStorage,
                scalars.Storage.AsArray1D(),
                out status);

            // The storage is put back after the routine has written the factors into it, so the
            // diagonal read and the extractions below see the factors.
            factorization.SetStorage(matrixStorage);

            // The matrix is singular when the smallest absolute entry on the diagonal of L is
            // below epsilon.
            if (Operations<A>.LessThan(Vector.AbsoluteMin(factorization.GetDiagonal(0)), epsilon))
                SetSingular();

            int rowCount = factorization.RowCount;
            int columnCount = factorization.ColumnCount;

            LQOrthogonalFactor matrixQ = new LQOrthogonalFactor(this, false);

            // In the tall case, m > n, Q is n×n, so the full and thin factors are the same object
            // and L needs no trimming.
            if (rowCount > columnCount)
            {
                OrthogonalFactor = matrixQ;
                ThinOrthogonalFactor = matrixQ;
                TriangularMatrix<A> lowerTriangle = Matrix.ExtractLowerTriangle(factorization);
                LowerTriangularFactor = lowerTriangle;
                TrimmedLowerTriangularFactor = lowerTriangle;
            }
            else
            {
                // In the wide or square case, m ≤ n, the full Q is n×n, the thin Q is m×n and the
                // trimmed L keeps the leading m×m block. A 3×5 input gives a 3×5 L, a 5×5 Q, a 3×3
                // trimmed L and a 3×5 thin Q.
                OrthogonalFactor = matrixQ;
                ThinOrthogonalFactor = new LQOrthogonalFactor(this, true);
                LowerTriangularFactor = Matrix.ExtractLowerTriangle(factorization);
                TrimmedLowerTriangularFactor = Matrix.ExtractLowerTriangle(factorization, rowCount, rowCount,
                    MatrixDiagonal.NonUnitDiagonal);
            }

            Done = true;
        }

        public override A GetDeterminant()
        {
            Contract.EnsureNotDisposed(this);
            Decompose();

            // The determinant is the product of L's diagonal with the sign rule below: diagonal
            // entries 2 and 3 with both scalars nonzero give 6, negated twice, so 6.
            A value = factorization.GetDiagonal(0).Product();

            int diagCount = Math.Min(factorization.RowCount, factorization.ColumnCount);

            // Each reflector with a nonzero scalar flips the sign; one whose scalar is 0 is the
            // identity and does not.
            for (int i = 0; i < diagCount; i++)
                if (!Operations<A>.IsZero(scalars[i]))
                    value = Operations<A>.Negate(value);

            return value;
        }

        private DenseMatrix<A> factorization;
        private DenseVector<A> scalars;
        private A epsilon;

        /// <summary>
        /// Represents Q, or its thin rows, without storing its elements; it keeps a reference to
        /// the decomposition and reads its factored matrix and scalars on every use.
        /// </summary>
        private class LQOrthogonalFactor: Matrix<A>
        {
            /// <summary>
            /// A thin factor has as many rows as the base matrix, otherwise as many as its columns;
            /// the column count is always the base matrix's column count.
            /// </summary>
            public LQOrthogonalFactor(DenseLQDecomposition<A> factorization, bool thin) :
                base(thin ? factorization.BaseMatrix.RowCount : factorization.BaseMatrix.ColumnCount,
                    factorization.BaseMatrix.ColumnCount,
                    ArrayAttributes.Default | ArrayAttributes.Full)
            {
                this.factorization = factorization;
                this.thin = thin;
            }

            public override int Precedence => 1;

            public override Matrix<A> Transpose()
            {
                // The copy shares the decomposition and differs only in its attributes, whose
                // transpose operation MultiplyInPlace later combines with the requested one.
                LQOrthogonalFactor result = new LQOrthogonalFactor(factorization, thin);
                result.Attributes = Attributes.SetTransposeProperties(false);
                return result;
            }

            public override Matrix<A> ConjugateTranspose()
            {
                // For real element types the conjugate transpose is the transpose.
                if (Operations<A>.IsReal)
                    return Transpose();
                else
                {
                    LQOrthogonalFactor result = new LQOrthogonalFactor(factorization, thin);
                    result.Attributes = Attributes.ConjugateTranspose(false);
                    return result;
                }
            }

            private DenseVector<A> MultiplyInPlace(
                TransposeOperation operation,
                DenseVector<A> right)
            {
                Contract.Ensure<ArgumentNullException>(right != null, "vector");

                // The vector must be at least as long as the number of reflectors, min(m, n).
                if (right.Length < Math.Min(factorization.BaseMatrix.ColumnCount, factorization.BaseMatrix.RowCount))
                    throw Vector.CreateDimensionMismatch("vector");

                // XOR folds the wrapper's own transposition into the requested one, so a plain
                // product on a transposed wrapper applies Qᵀ.
                operation = (operation ^ Attributes.TransposeOperation) & Operations<A>.TransposeOperationMask;

                factorization.Decompose();

                int status;

                Array1D<A> vectorStorage = right.GetStorage();

                // The vector is viewed as a length × 1 column matrix and overwritten with the
                // product; its storage is written back below.
                CoreImplementations<A>.Decompositions.LQOrthogonalMultiply(
                    MatrixOperationSide.Left,
                    operation,
                    right.Length,
                    1,
                    Math.Min(factorization.factorization.ColumnCount, factorization.factorization.RowCount),
                    factorization.factorization.Storage,
                    factorization.scalars.Storage.AsArray1D(),
                    vectorStorage.AsArray2DFrom(0, right.Length),
                    out status);

                right.SetStorage(vectorStorage);

                return right;
            }

            private Matrix<A> MultiplyInPlace(
                MatrixOperationSide side,
                TransposeOperation operation,
                Matrix<A> leftFactor,
                Matrix<A> result)
            {
                Contract.Ensure<ArgumentNullException>(leftFactor != null, "matrix");
                operation = (operation ^ Attributes.TransposeOperation) &
                    Operations<A>.TransposeOperationMask;

                factorization.Decompose();

                DenseMatrix<A> resultMatrix = result as DenseMatrix<A>;

                if (resultMatrix == null)
                    resultMatrix = Matrix.Create<A>(leftFactor.RowCount, leftFactor.ColumnCount);

                // The left factor is copied into the dense result first because the core call
                // below writes the product into resultMatrix's storage.
                Matrix<A> temporaryMatrix = leftFactor.CopyTo(resultMatrix);

                int status;

                if (resultMatrix.ElementOrder == MatrixElementOrder.ColumnMajor)
                    CoreImplementations<A>.Decompositions.LQOrthogonalMultiply(
                        side,
                        operation,
                        resultMatrix.RowCount,
                        resultMatrix.ColumnCount,
                        Math.Min(factorization.factorization.ColumnCount, factorization.factorization.RowCount),
                        factorization.factorization.Storage,
                        factorization.scalars.Storage.AsArray1D(),
                        resultMatrix.Storage,
                        out status);
                else
                {
                    // Row-major storage of an r×c matrix reads as column-major storage of its c×r
                    // transpose. Q·X is therefore computed as Xᵀ·Qᵀ: the side is swapped, the
                    // transpose is toggled and the dimensions are passed in swapped order.
                    side = side == MatrixOperationSide.Left ? MatrixOperationSide.Right :
                        MatrixOperationSide.Left;

                    operation = operation == TransposeOperation.None ? TransposeOperation.Transpose :
                        TransposeOperation.None;

                    CoreImplementations<A>.Decompositions.LQOrthogonalMultiply(
                        side,
                        operation,
                        resultMatrix.ColumnCount,
                        resultMatrix.RowCount,
                        Math.Min(factorization.factorization.ColumnCount, factorization.factorization.RowCount),
                        factorization.factorization.Storage,
                        factorization.scalars.Storage.AsArray1D(),
                        resultMatrix.Storage,
                        out status);
                }

                return resultMatrix.CopyTo(result);
            }

            protected override Vector<A> MultiplyAsLeftCore(
                TransposeOperation transpose,
                Vector<A> right,
                Vector<A> result)
            {
                DenseVector<A> vectorResult = result == null ? null : result.AsDenseVector();

                // A new result has ColumnCount entries for a transposed product and RowCount
                // otherwise; a given result is zeroed before the right vector is copied into it.
                if (vectorResult == null)
                    vectorResult = Vector.Create<A>(transpose.IsTranspose() ?
                        ColumnCount : RowCount);
                else
                    vectorResult.SetToZero();

                Vector<A> temporaryVector = right.CopyTo(vectorResult);

                DenseVector<A> temporaryResult = MultiplyInPlace(transpose, vectorResult);

                return vectorResult.CopyTo(result);
            }

            protected override Matrix<A> MultiplyAsLeftCore(
                TransposeOperation transpose,
                Matrix<A> right,
                Matrix<A> result)
            {
                return MultiplyInPlace(MatrixOperationSide.Left, transpose,
                    right, result);
            }

            protected override Matrix<A> MultiplyAsRightCore(
                A productFactor,
                Matrix<A> leftFactor,
                TransposeOperation leftOperation,
                TransposeOperation rightOperation,
                Matrix<A> result)
            {
                if (result == null)
                    result = Matrix.Create<A>(leftFactor.GetRowCount(leftOperation),
                        GetColumnCount(rightOperation));

                // When the left factor is transposed, that transposition is folded into the
                // operation on Q and Q is applied from the left; otherwise Q is applied from the
                // right. Scaling by productFactor comes last.
                if (leftOperation.IsTranspose())
                {
                    rightOperation = leftOperation == TransposeOperation.Transpose ?
                        rightOperation.AsTransposing() : rightOperation.AsConjugating();

                    MultiplyInPlace(MatrixOperationSide.Left, rightOperation,
                        leftFactor, result);
                }
                else
                    MultiplyInPlace(MatrixOperationSide.Right, rightOperation,
                        leftFactor, result);

                result.MultiplyInPlace(productFactor);
                return result;
            }

            public override Vector<A> SolveInto(
                TransposeOperation operation,
                Vector<A> rightHandSide,
                Vector<A> result)
            {
                // Q is orthogonal, so its inverse is its conjugate transpose and solving is a
                // multiplication. XOR with ConjugateTranspose turns None into ConjugateTranspose,
                // giving x = Qᴴ·b, and turns a requested ConjugateTranspose back into None.
                result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);
                DenseVector<A> vectorResult = result.AsDenseVector();

                DenseVector<A> temporaryResult = MultiplyInPlace(operation ^ TransposeOperation.ConjugateTranspose,
                    vectorResult);

                return vectorResult.CopyTo(result);
            }

            public override Matrix<A> SolveInto(
                TransposeOperation operation,
                Matrix<A> rightHandSide,
                Matrix<A> result)
            {
                // Same reduction as for vectors, applied to a whole matrix of right-hand sides.
                return MultiplyInPlace(MatrixOperationSide.Left, operation ^ TransposeOperation.ConjugateTranspose,
                    rightHandSide, result);
            }

            /// <summary>
            /// Builds the explicit Q once and caches it by applying the reflectors to an identity,
            /// or to a unit-diagonal rectangle for the thin factor, from the right: [I 0]·Q.
            /// </summary>
            private void EnsureComplete()
            {
                if (!object.ReferenceEquals(null, matrix))
                    return;

                // The thin start matrix is m×n with ones on its diagonal; the full one is the n×n
                // identity. The same object is passed as both input and output of MultiplyInPlace.
                if (thin)
                {
                    matrix = Matrix.Create<A>(RowCount, ColumnCount);
                    matrix.GetDiagonal().SetValue(Operations<A>.One);
                }
                else
                    matrix = DenseMatrix<A>.GetIdentity(RowCount);

                Matrix<A> temporaryResult = MultiplyInPlace(MatrixOperationSide.Right, TransposeOperation.None,
                    matrix, matrix);
            }

            public override A[] ToArray(MatrixElementOrder elementOrder)
            {
                EnsureComplete();
                return matrix.ToArray(elementOrder);
            }

            /// <summary>
            /// An orthogonal matrix has determinant ±1, condition number 1 and full rank, and is
            /// never singular; only the sign of the determinant is computed, the rest is fixed.
            /// </summary>
            public override A GetDeterminant()
            {
                factorization.Decompose();
                A value = Operations<A>.One;
                // Each reflector with a nonzero scalar flips the sign, as in the decomposition's
                // determinant.
                for (int i = 0; i < factorization.scalars.Length; i++)
                    if (!Operations<A>.IsZero(factorization.scalars[i]))
                        value = Operations<A>.Negate(value);
                return value;
            }

            public override Matrix<A> GetInverse(bool overwrite)
            {
                EnsureComplete();
                return matrix.Transpose();
            }

            public override A EstimateConditionNumber()
            {
                return Operations<A>.One;
            }

            public override bool IsSingular()
            {
                return false;
            }

            public override int Rank(A tolerance)
            {
                return factorization.BaseMatrix.RowCount;
            }

            public override A GetValue(int row, int column)
            {
                // Single elements are not available from the implicit form; ToArray builds the
                // explicit matrix instead.
                throw new NotSupportedException();
            }

            public override void SetValue(A value, int row, int column)
            {
                // The factor is read-only, as IsElementWritable reports.
                throw new InvalidOperationException();
            }

            public override bool IsElementWritable(int row, int column)
            {
                return false;
            }

            public override bool IsSparse => false;

            private DenseLQDecomposition<A> factorization;
            /// <summary>
            /// Explicit Q, null until EnsureComplete builds it.
            /// </summary>
            private DenseMatrix<A> matrix;
            private bool thin;
        }
    }
}
