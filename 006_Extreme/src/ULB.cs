/*
 * Computes a QR factorization of a dense matrix, with or without column pivoting, and exposes R
 * and Q as matrices. Decompose hands a dense copy of the base matrix (or the base itself when
 * Overwrite is set and it is dense) to the core routine, which fills householderScalars with one
 * scalar per reflector. It then extracts R from the upper triangle of the result. The nested TLB
 * stands for Q without forming it: it passes the same factored storage and scalars to the core
 * routine that applies the reflectors, and calls Decompose first so those fields are filled.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    internal sealed partial class ULB<A> : QRDecomposition<A>
    {
        /// <summary>
        /// Once set, holds the factored data; it is the base matrix itself only when Overwrite is
        /// set and the base is dense, otherwise a separate dense copy.
        /// </summary>
        private DenseMatrix<A> factoredMatrix;
        /// <summary>
        /// One scalar per Householder reflector, min(rows, columns) entries; a zero entry makes
        /// that reflector the identity.
        /// </summary>
        private DenseVector<A> householderScalars;
        /// <summary>
        /// Threshold on the smallest absolute diagonal entry of R below which the factorization is
        /// marked singular; the constructor ends with row count times Operations&lt;A&gt;.Epsilon,
        /// so 200 rows give 200 times epsilon.
        /// </summary>
        private A tolerance;

        public ULB(DenseMatrix<A> matrix, bool overwrite)
            : base(matrix, overwrite)
        {
            tolerance = Operations<A>.Epsilon;
            CF.O(matrix, "matrix");
            tolerance = Operations<A>.Multiply(Operations<A>.FromInt32(matrix.RowCount), Operations<A>.Epsilon);
        }

        public override void Decompose()
        {
            // Later calls return at once, so the base matrix is factored at most once per
            // instance.
            if (Done)
            {
                return;
            }

            // A factored matrix already in place is reused rather than copied again.
            if (null == factoredMatrix)
            {
                if (BaseMatrix is DenseMatrix<A> && Overwrite)
                {
                    factoredMatrix = (DenseMatrix<A>)BaseMatrix;
                }
                else
                {
                    factoredMatrix = BaseMatrix.ToDenseMatrix();
                }
            }

            householderScalars = Vector.Create<A>(Math.Min(factoredMatrix.RowCount, factoredMatrix.ColumnCount));
            Array2D<A> storage = factoredMatrix.ftg();

            int info;
            // With zero rows or columns there are no reflectors, so the factors come straight from
            // the empty matrix and the core routine is never called.
            if (factoredMatrix.RowCount == 0 || factoredMatrix.ColumnCount == 0)
            {
                var upper = Matrix.ExtractUpperTriangle<A>(factoredMatrix);
                UpperTriangularFactor = TrimmedUpperTriangularFactor = upper;
                var orthogonal = new TLB(this, false);
                OrthogonalFactor = ThinOrthogonalFactor = orthogonal;
                Done = true;
                return;
            }
            else
            {
                if (UseColumnPivoting)
                {
                    int[] pivots = new int[factoredMatrix.ColumnCount];
                    CoreImplementations<A>.Decompositions.QRDecompose(factoredMatrix.RowCount, factoredMatrix.ColumnCount, storage, pivots, householderScalars.Storage.AsArray1D(), out info);

                    for (int index = 0; index < pivots.Length; index++)
                    {
                        // Shifts each pivot down by one, so a routine value of 1 becomes column
                        // index 0 before the permutation is built.
                        pivots[index] -= 1;
                    }

                    ColumnPermutation = Permutation.O(pivots);
                }
                else
                {
                    CoreImplementations<A>.Decompositions.QRDecompose(factoredMatrix.RowCount, factoredMatrix.ColumnCount, storage, householderScalars.Storage.AsArray1D(), out info);
                    ColumnPermutation = new Permutation(factoredMatrix.ColumnCount);
                }
            }

            factoredMatrix.RG(storage);

            // The test is on the smallest absolute diagonal entry of R: with 3 rows and diagonal
            // 4, -0.5, 0, the minimum 0 is below 3 times epsilon and the decomposition is marked
            // singular.
            if (Operations<A>.LessThan(Vector.AbsoluteMin<A>(factoredMatrix.GetDiagonal(0)), tolerance))
            {
                SetSingular();
            }

            Matrix<A> upperFactor = Matrix.ExtractUpperTriangle<A>(factoredMatrix);
            UpperTriangularFactor = upperFactor;
            var orthogonalFactor = new TLB(this, false);
            OrthogonalFactor = orthogonalFactor;

            // A tall or square matrix also gets trimmed factors: for 5×3, R is 5×3, the trimmed R
            // is its top 3×3 block and the thin Q is 5×3. For a wide 3×5 matrix, R is already 3×5
            // and Q is 3×3, so the full factors serve as the thin ones.
            if (factoredMatrix.RowCount >= factoredMatrix.ColumnCount)
            {
                TrimmedUpperTriangularFactor = Matrix.ExtractUpperTriangle<A>(factoredMatrix, factoredMatrix.ColumnCount, factoredMatrix.ColumnCount, MatrixDiagonal.NonUnitDiagonal);
                ThinOrthogonalFactor = new TLB(this, true);
            }
            else
            {
                TrimmedUpperTriangularFactor = upperFactor;
                ThinOrthogonalFactor = orthogonalFactor;
            }

            Done = true;
        }

        public override A GetDeterminant()
        {
            CF.O(this, null);
            Decompose();
            // Multiplies the diagonal of R; for diagonal 2 and -3 with both scalars nonzero the
            // product -6 is negated twice and stays -6.
            A determinant = factoredMatrix.GetDiagonal(0).Product();
            int count = Math.Min(factoredMatrix.RowCount, factoredMatrix.ColumnCount);
            // Each reflector with a nonzero scalar has determinant -1; one with a zero scalar is
            // the identity and leaves the sign alone.
            for (int i = 0; i < count; i++)
            {
                if (!Operations<A>.IsZero(householderScalars[i]))
                {
                    determinant = Operations<A>.Negate(determinant);
                }
            }

            return determinant;
        }

        private partial class TLB : Matrix<A>
        {
            /// <summary>
            /// Parent decomposition whose fields supply the reflectors; a transposed view builds a
            /// new TLB over the same parent.
            /// </summary>
            private ULB<A> decomposition;
            /// <summary>
            /// Q formed as an ordinary dense matrix, built by EnsureExplicitMatrix on first need
            /// and reused afterwards.
            /// </summary>
            private DenseMatrix<A> explicitMatrix;
            /// <summary>
            /// True only for the rows × columns factor, which Decompose creates only when rows ≥
            /// columns; false for the square rows × rows factor.
            /// </summary>
            private bool thin;

            public override Matrix<A> Transpose()
            {
                // The reflectors act on all rows, so a thin factor's transpose is formed explicitly.
                if (thin) { EnsureExplicitMatrix(); return explicitMatrix.Transpose(); }
                // The transposed view shares the same decomposition, so no elements are copied.
                var transposed = new TLB(decomposition, thin);

                transposed.SG = SG.AB(false);
                return transposed;
            }

            public override Matrix<A> ConjugateTranspose()
            {
                if (Operations<A>.IsReal)
                {
                    return Transpose();
                }
                if (thin) { EnsureExplicitMatrix(); return explicitMatrix.ConjugateTranspose(); }

                var transposed = new TLB(decomposition, thin);
                transposed.SG = SG.ConjugateTranspose(false);
                return transposed;
            }

            /// <summary>
            /// Applies the reflectors to the vector's own storage and returns that same vector.
            /// </summary>
            private DenseVector<A> MultiplyVectorInPlace(TransposeOperation operation, DenseVector<A> vector)
            {
                CF.O(vector, "vector");
                // The vector must cover all rows of the base matrix, or the reflectors would reach
                // past its end.
                if (vector.Length < decomposition.BaseMatrix.RowCount)
                {
                    throw Vector.O("vector");
                }

                // Combining by XOR with SG.TransposeOperation makes a transpose requested on a
                // transposed view cancel out; the mask then keeps only the bits valid for type A.
                operation = (operation ^ SG.TransposeOperation) & Operations<A>.TransposeOperationMask;
                decomposition.Decompose();

                int info;
                Array1D<A> storage = vector.RG();
                // Treats the vector as a one-column matrix of vector.Length rows and applies
                // min(rows, columns) reflectors from the left.
                CoreImplementations<A>.Decompositions.QROrthogonalMultiply(MatrixOperationSide.Left, operation, vector.Length, 1, Math.Min(decomposition.factoredMatrix.ColumnCount, decomposition.factoredMatrix.RowCount), decomposition.factoredMatrix.Storage, decomposition.householderScalars.Storage.AsArray1D(), storage.AsArray2DFrom(0, vector.Length), out info);
                vector.RG(storage);
                return vector;
            }

            /// <summary>
            /// Copies matrix into a dense target and applies the reflectors to it in place from the
            /// given side. For the left side, matrix must have as many rows as the base matrix; for
            /// the right side, that many columns.
            /// </summary>
            private Matrix<A> MultiplyMatrix(MatrixOperationSide side, TransposeOperation operation, Matrix<A> matrix, Matrix<A> result)
            {
                CF.O(matrix, "matrix");

                operation = (operation ^ SG.TransposeOperation) & Operations<A>.TransposeOperationMask;

                int workSize;
                if (side == MatrixOperationSide.Left)
                {
                    if (matrix.RowCount != decomposition.BaseMatrix.RowCount)
                    {
                        throw JDB.O("matrix");
                    }

                    workSize = 32 * matrix.ColumnCount;
                }
                else
                {
                    if (matrix.ColumnCount != decomposition.BaseMatrix.RowCount)
                    {
                        throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
                    }

                    workSize = 32 * matrix.RowCount;
                }

                decomposition.Decompose();

                // A dense result is written into directly; otherwise a new dense matrix holds the
                // product before it is copied out to result.
                DenseMatrix<A> target = result as DenseMatrix<A>;
                if (target == null)
                {
                    target = Matrix.Create<A>(matrix.RowCount, matrix.ColumnCount);
                }
                matrix.CopyTo(target);

                var work = new A[workSize];
                if (target.ElementOrder == MatrixElementOrder.ColumnMajor)
                {
                    CoreImplementations<A>.Decompositions.QROrthogonalMultiply(side, operation, target.RowCount, target.ColumnCount, Math.Min(decomposition.factoredMatrix.ColumnCount, decomposition.factoredMatrix.RowCount), decomposition.factoredMatrix.Storage, decomposition.householderScalars.Storage.AsArray1D(), target.Storage, out int info);
                }
                else
                {
                    // Row-major storage of an m×n matrix reads as column-major storage of its n×m
                    // transpose, and (QB)ᵀ = BᵀQᵀ. So the side flips, None becomes Transpose and
                    // every other operation becomes None, and the dimensions are swapped. For Q·B
                    // with B row-major 4×2, the routine computes Bᵀ·Qᵀ on the 2×4 column-major
                    // view.
                    side = side == MatrixOperationSide.Left ? MatrixOperationSide.Right : MatrixOperationSide.Left;
                    operation = operation == TransposeOperation.None ? TransposeOperation.Transpose : TransposeOperation.None;
                    CoreImplementations<A>.Decompositions.QROrthogonalMultiply(side, operation, target.ColumnCount, target.RowCount, Math.Min(decomposition.factoredMatrix.ColumnCount, decomposition.factoredMatrix.RowCount), decomposition.factoredMatrix.Storage, decomposition.householderScalars.Storage.AsArray1D(), target.Storage, out int info);
                }

                return target.CopyTo(result);
            }

            protected override Vector<A> MultiplyAsLeftCore(TransposeOperation transpose, Vector<A> right, Vector<A> result)
            {
                DenseVector<A> target = result?.AsDenseVector();
                if (target == null)
                {
                    // A new vector takes the output length: ColumnCount for a transposed product,
                    // RowCount otherwise.
                    target = Vector.Create<A>(transpose.IsTranspose() ? ColumnCount : RowCount);
                }
                else
                {
                    Vector<A> cleared = target.SetToZero();
                }

                Vector<A> copied = right.CopyTo(target);
                DenseVector<A> product = MultiplyVectorInPlace(transpose, target);
                return target.CopyTo(result);
            }

            protected override Matrix<A> MultiplyAsLeftCore(TransposeOperation transpose, Matrix<A> right, Matrix<A> result)
            {
                return MultiplyMatrix(MatrixOperationSide.Left, transpose, right, result);
            }

            public override Vector<A> SolveInto(TransposeOperation operation, Vector<A> rightHandSide, Vector<A> result)
            {
                result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);
                DenseVector<A> target = result.AsDenseVector();

                // The inverse of Q is its conjugate transpose, so solving multiplies by the
                // conjugate transpose of the requested operation.
                MultiplyVectorInPlace(operation ^ TransposeOperation.ConjugateTranspose, target);
                return target.CopyTo(result);
            }

            public override Matrix<A> SolveInto(TransposeOperation operation, Matrix<A> rightHandSide, Matrix<A> result)
            {
                // Solving with the matrix multiplies by the conjugate transpose of the operation
                // requested, as the vector overload does.
                return MultiplyMatrix(MatrixOperationSide.Left, operation ^ TransposeOperation.ConjugateTranspose, rightHandSide, result);
            }

            /// <summary>
            /// Forms Q once by applying the reflectors to the columns of an identity: all rows ×
            /// rows of them for the full factor, or only the first columns for the thin one.
            /// </summary>
            private void EnsureExplicitMatrix()
            {
                if (null != explicitMatrix)
                {
                    return;
                }

                if (thin)
                {
                    explicitMatrix = Matrix.Create<A>(decomposition.factoredMatrix.RowCount, decomposition.factoredMatrix.ColumnCount);
                    // For a 5×3 thin factor this puts ones at (0,0), (1,1) and (2,2), so the
                    // product below yields the first three columns of Q.
                    explicitMatrix.GetDiagonal().SetValue(Operations<A>.One);
                }
                else
                {
                    explicitMatrix = DenseMatrix<A>.GetIdentity(decomposition.factoredMatrix.RowCount);
                }

                // The same matrix serves as input and result, so its unit columns are overwritten
                // with the product.
                Matrix<A> product = MultiplyMatrix(MatrixOperationSide.Left, TransposeOperation.None, explicitMatrix, explicitMatrix);
            }

            public override A[] ToArray(MatrixElementOrder elementOrder)
            {
                EnsureExplicitMatrix();
                return explicitMatrix.ToArray(elementOrder);
            }

            public override A GetDeterminant()
            {
                decomposition.Decompose();
                A determinant = Operations<A>.One;
                // Each reflector with a nonzero scalar has determinant -1, as in the
                // decomposition's determinant.
                for (int i = 0; i < decomposition.householderScalars.Length; i++)
                {
                    if (!Operations<A>.IsZero(decomposition.householderScalars[i]))
                    {
                        determinant = Operations<A>.Negate(determinant);
                    }
                }

                return determinant;
            }

            public override Matrix<A> GetInverse(bool overwrite)
            {
                EnsureExplicitMatrix();
                // Q is orthogonal, so its inverse is its transpose; the cached explicit matrix is
                // transposed instead of inverted.
                return explicitMatrix.Transpose();
            }

            public override A EstimateConditionNumber()
            {
                // An orthogonal matrix preserves 2-norms, so its condition number is one and
                // nothing is computed.
                return Operations<A>.One;
            }

            public override bool IsSingular()
            {
                return false;
            }

            public override int Rank(A tolerance)
            {
                // The tolerance is ignored; the base matrix's row count is returned as the rank.
                return decomposition.BaseMatrix.RowCount;
            }

            public override A GetValue(int row, int column)
            {
                // Single elements are not available, since Q is held only as reflectors; ToArray
                // forms the full matrix instead.
                throw new NotSupportedException();
            }

            public override void SetValue(A value, int row, int column)
            {
                throw new InvalidOperationException();
            }

            public override bool IsElementWritable(int row, int column)
            {
                // No element can be written, matching SetValue, which always throws.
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
