/*
 * Computes the LQ decomposition of a complex dense matrix and keeps Q implicitly, as elementary
 * reflectors, not as a matrix. Decompose runs lazily. It picks or copies a dense working matrix,
 * factors it in place through the core routine, flags near-singularity, and builds the L factors
 * along with ALB views of Q. The nested ALB class holds a back-reference to the decomposition and
 * calls Decompose before each use. It applies Q or its adjoint to vectors and matrices straight
 * from the stored reflector data and tau scalars. A dense Q is formed only when elements or the
 * inverse are requested, and it is then cached.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    /// <summary>Represents the LQ decomposition of a complex dense matrix.</summary>
    /// <typeparam name="A">The type of the real and imaginary components of the complex numbers in the
    /// matrix.</typeparam>
    internal sealed partial class BLB<A> : LQDecomposition<Complex<A>>
    {
        /// <summary>
        /// Working dense matrix that the core routine overwrites: L ends up in its lower triangle,
        /// next to the reflector data that ALB passes back to the core routine. It is the base
        /// matrix itself only when that matrix is dense and overwriting is allowed.
        /// </summary>
        DenseMatrix<Complex<A>> factors;
        /// <summary>
        /// One scalar per reflector, min(RowCount, ColumnCount) of them, so a 5×3 matrix gives 3.
        /// </summary>
        DenseVector<Complex<A>> tau;
        A epsilon;

        public BLB(DenseMatrix<Complex<A>> matrix, bool overwrite)
            : base(matrix, overwrite)
        {
            epsilon = Operations<A>.Epsilon;

            Arguments.CheckNotNull(matrix, nameof(matrix));
            // The singularity threshold scales with the row count: for 4 rows it is 4·Epsilon, and
            // Decompose compares the smallest diagonal magnitude of L against it.
            epsilon = Operations<A>.Multiply(
                Operations<A>.FromInt32(matrix.RowCount),
                Operations<A>.Epsilon);
        }

        public override void Decompose()
        {
            if (Done)
                return;

            // Ensure a dense matrix

            if (null == factors)
            {
                // Reusing the caller's dense matrix avoids a copy, but Decompose then overwrites
                // its contents; every other case works on a fresh dense copy.
                if (BaseMatrix is DenseMatrix<Complex<A>> && Overwrite)
                    factors = (DenseMatrix<Complex<A>>)BaseMatrix;
                else
                    factors = BaseMatrix.ToDenseMatrix();
            }

            // Prepare arguments

            var aStorage = factors.GetRawStorage();
            tau = Vector.Create<Complex<A>>(Math.Min(factors.RowCount, factors.ColumnCount));

            // Special case: empty matrix

            if (factors.RowCount == 0 || factors.ColumnCount == 0)
            {
                // With no rows or columns the core routine is skipped: L is the empty lower
                // triangle, both Q properties still receive an ALB, and Done stops later calls
                // from redoing this.
                var triangle = Matrix.ExtractLowerTriangle(factors);
                LowerTriangularFactor = TrimmedLowerTriangularFactor = triangle;
                OrthogonalFactor = ThinOrthogonalFactor = new ALB(this, false);
                Done = true;
                return;
            }

            // Compute the LQ decomposition

            int info;
            // Factors in place: afterwards aStorage holds L in its lower triangle with the
            // reflector data beside it, and tau holds one scalar per reflector.
            CoreImplementations<A>.Decompositions.LQDecompose(factors.RowCount, factors.ColumnCount,
                aStorage, tau.Storage.AsArray1D(), out info);

            // Copies the raw storage back into factors, so the diagonal check, the triangle
            // extraction and every ALB multiply read the factored values.
            factors.WriteBack(aStorage);

            // Check for singularity

            if (Operations<A>.LessThan(
                Vector.AbsoluteMin<A>(factors.GetDiagonal()),
                epsilon))
            {
                // Only flags the decomposition; the factors below are still built.
                SetSingular();
            }

            // Create factors

            var m = factors.RowCount;
            var n = factors.ColumnCount;

            var qMultiplier = new ALB(this, false);

            // Tall case: the full and thin Q are the same object, and L is the lower triangle of
            // the whole factors matrix.
            if (m > n)
            {
                OrthogonalFactor = qMultiplier;
                ThinOrthogonalFactor = qMultiplier;
                var triangle = Matrix.ExtractLowerTriangle<Complex<A>>(factors);
                LowerTriangularFactor = TrimmedLowerTriangularFactor = triangle;
            }
            else
            {
                OrthogonalFactor = qMultiplier;
                // Wide or square case: the thin Q sets the columnwise flag, so its dense form
                // starts from a rectangular unit-diagonal matrix. The trimmed L keeps only the
                // leading m×m block, for example 3×3 for a 3×5 input.
                ThinOrthogonalFactor = new ALB(this, true);

                var triangle = Matrix.ExtractLowerTriangle<Complex<A>>(factors);
                LowerTriangularFactor = triangle;

                TrimmedLowerTriangularFactor = Matrix.ExtractLowerTriangle<Complex<A>>(factors, m, m,
                    MatrixDiagonal.NonUnitDiagonal);
            }

            Done = true;
        }

        public override Complex<A> GetDeterminant()
        {
            Arguments.CheckDecomposable(this, null);

            Decompose();

            // The diagonal product of L is multiplied by the determinant of Q, the product of
            // those of its reflectors.
            var result = factors.GetDiagonal().Product();
            // OrthogonalFactor is the ALB built by Decompose, whose determinant depends on tau
            // alone.
            result *= OrthogonalFactor.GetDeterminant();

            return result;
        }


        partial class ALB : Matrix<Complex<A>>
        {
            /// <summary>
            /// Owning decomposition; its factors and tau are read on every multiply, after
            /// Decompose has run.
            /// </summary>
            BLB<A> dec;
            /// <summary>
            /// Dense form of Q, filled on first need by GetCompleteFactor and reused after that.
            /// </summary>
            DenseMatrix<Complex<A>> _matrix;
            /// <summary>
            /// When set, the dense form starts from a RowCount×ColumnCount unit-diagonal matrix
            /// instead of a square identity; BLB sets it for the thin factor of a wide or square
            /// matrix.
            /// </summary>
            bool _columnwiseMultiplyMatricesIndependently;
            public override int Precedence => 1;

            /// <summary>
            /// Applies op(Q) to the vector in place and returns that same vector. Its length must
            /// equal min(RowCount, ColumnCount) of the base matrix, and it is passed to the core
            /// routine as a single column.
            /// </summary>
            DenseVector<Complex<A>> Multiply(TransposeOperation operation, DenseVector<Complex<A>> vector)
            {
                Arguments.CheckNotNull(vector, nameof(vector));
                Arguments.CheckDimension(vector, Math.Min(dec.BaseMatrix.ColumnCount, dec.BaseMatrix.RowCount),
                    nameof(vector));

                // Folds this matrix's own TransposeState into the requested operation before the
                // core call.
                operation ^= TransposeState.TransposeOperation;

                dec.Decompose();

                // Multiply Q with v

                var vStorage = vector.GetRawStorage();
                int info;
                // Applies min(rows, columns) reflectors, matching the length of tau.
                CoreImplementations<A>.Decompositions.LQUnitaryMultiply(MatrixOperationSide.Left,
                    operation, vector.Length, 1,
                    Math.Min(dec.factors.ColumnCount, dec.factors.RowCount), dec.factors.Storage, dec.tau.Storage.AsArray1D(),
                    vStorage.AsArray2DFrom(0, vector.Length), out info);

                // Returns the multiplied values from the raw storage to the vector.
                vector.WriteBack(vStorage);

                return vector;
            }

            // Multiply the decomposition by a matrix.

            Matrix<Complex<A>> Multiply(MatrixOperationSide side, TransposeOperation operation,
                Matrix<Complex<A>> matrix, Matrix<Complex<A>> result)
            {
                // Works in b, which is result when that is a dense matrix and otherwise a new
                // dense matrix of the operand's size. The operand is copied in first because the
                // core routine overwrites what it is given.
                Arguments.CheckNotNull(matrix, nameof(matrix));

                operation ^= TransposeState.TransposeOperation;

                dec.Decompose();

                var b = result as DenseMatrix<Complex<A>>;
                if (null == b)
                    b = Matrix.Create<Complex<A>>(matrix.RowCount, matrix.ColumnCount);
                matrix.CopyTo(b);

                int info;
                if (b.ElementOrder == MatrixElementOrder.ColumnMajor)
                {
                    CoreImplementations<A>.Decompositions.LQUnitaryMultiply(side, operation,
                    b.RowCount, b.ColumnCount,
                    Math.Min(dec.factors.ColumnCount, dec.factors.RowCount), dec.factors.Storage, dec.tau.Storage.AsArray1D(), b.Storage, out info);
                }
                else
                {
                    // Row-major storage read as column-major is the transpose of b, so the product
                    // is taken on the transpose, since (Q·B)ᵀ = Bᵀ·Qᵀ. The side flips and the
                    // dimensions swap, an operation of None becomes Transpose, and any other
                    // operation becomes None.
                    var newSide = side == MatrixOperationSide.Left ?
                        MatrixOperationSide.Right : MatrixOperationSide.Left;
                    var newOp = operation == TransposeOperation.None ?
                        TransposeOperation.Transpose : TransposeOperation.None;

                    CoreImplementations<A>.Decompositions.LQUnitaryMultiply(newSide, newOp, b.ColumnCount, b.RowCount,
                        Math.Min(dec.factors.ColumnCount, dec.factors.RowCount), dec.factors.Storage, dec.tau.Storage.AsArray1D(), b.Storage, out info);
                }

                return b.CopyTo(result);
            }


            protected override Vector<Complex<A>> MultiplyAsLeftCore(TransposeOperation transpose,
                Vector<Complex<A>> right, Vector<Complex<A>> result)
            {
                // Multiplies a dense copy of right, so right itself is left untouched; a new
                // vector is made when result yields no dense vector.
                var b = result.AsDenseVector();
                if (null == b)
                    b = Vector.Create<Complex<A>>(right.Length);
                right.CopyTo(b);

                var c = Multiply(transpose, b);

                return b.CopyTo(result);
            }

            protected override Matrix<Complex<A>> MultiplyAsLeftCore(TransposeOperation transpose,
                Matrix<Complex<A>> right, Matrix<Complex<A>> result)
            {
                return Multiply(MatrixOperationSide.Left, transpose, right, result);
            }

            protected override Matrix<Complex<A>> MultiplyAsRightCore(Complex<A> productFactor,
                Matrix<Complex<A>> leftFactor,
                TransposeOperation leftOperation, TransposeOperation rightOperation, Matrix<Complex<A>> result)
            {
                // A missing result is sized as the rows of op(leftFactor) by the columns of
                // op(this).
                if (null == result)
                    result = Matrix.Create<Complex<A>>(leftFactor.GetRowCount(leftOperation), GetColumnCount(rightOperation));

                // A transposed left factor is handled by applying Q from the left with the right
                // operation toggled, as a plain transpose for Transpose and as a conjugate
                // transpose otherwise. An untransposed left factor has Q applied from the right.
                // In both cases the scaling by productFactor is applied last, to the whole result.
                if (leftOperation.IsTransposed())
                {
                    TransposeOperation op;
                    if (leftOperation == TransposeOperation.Transpose)
                        op = rightOperation.ToggleTranspose();
                    else
                        op = rightOperation.ToggleConjugateTranspose();

                    var c = Multiply(MatrixOperationSide.Left, op, leftFactor, result);
                }
                else
                {
                    var g = Multiply(MatrixOperationSide.Right, rightOperation, leftFactor, result);
                }

                result.MultiplyInPlace(productFactor);
                return result;
            }

            public override Vector<Complex<A>> SolveInto(TransposeOperation operation,
                Vector<Complex<A>> rightHandSide, Vector<Complex<A>> result)
            {
                // Q is unitary, so solving op(Q)·x = b means multiplying b by the adjoint of
                // op(Q), which toggling ConjugateTranspose produces. The right-hand side is first
                // copied into a writable result because the multiply runs in place.
                result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);
                var output = result.AsDenseVector();
                var c = Multiply(operation ^ TransposeOperation.ConjugateTranspose, output);
                return output.CopyTo(result);
            }

            public override Matrix<Complex<A>> SolveInto(TransposeOperation operation,
                Matrix<Complex<A>> rightHandSide, Matrix<Complex<A>> result)
            {
                // Uses the same adjoint multiply to handle all right-hand-side columns at once.
                return Multiply(MatrixOperationSide.Left, operation ^ TransposeOperation.ConjugateTranspose,
                    rightHandSide, result);
            }

            void GetCompleteFactor()
            {
                // Builds the dense Q only once; later calls return here.
                if (null != _matrix)
                    return;

                if (_columnwiseMultiplyMatricesIndependently)
                {
                    // Thin case: ones on the main diagonal of a rectangular zero matrix.
                    _matrix = Matrix.Create<Complex<A>>(RowCount, ColumnCount);
                    _matrix.GetDiagonal().SetValue(Operations<Complex<A>>.One);
                }
                else
                {
                    _matrix = DenseMatrix<Complex<A>>.GetIdentity(RowCount);
                }

                // The identity is multiplied in place from the right ([I 0]·Q), with the same
                // matrix given as both input and output.
                var empty = Multiply(MatrixOperationSide.Right, TransposeOperation.None, _matrix, _matrix);

            }

            public override Complex<A>[] ToArray(MatrixElementOrder elementOrder)
            {
                // Element data comes from the dense form, which is built on first use.
                GetCompleteFactor();
                return _matrix.ToArray(elementOrder);
            }

            /// <summary>
            /// Q is unitary, so the condition number and non-singularity are returned without
            /// doing any computation; the determinant is the product of those of the reflectors.
            /// </summary>
            public override Complex<A> GetDeterminant()
            {
                dec.Decompose();
                var result = Operations<Complex<A>>.One;
                // Q is made of the adjoints of the reflectors, so one with scalar tau has
                // determinant -conj(tau)/tau, and 1 when tau is zero.
                for (int i = 0; i < dec.tau.Length; i++)
                    if (dec.tau[i] != Operations<Complex<A>>.Zero)
                        result = -result * dec.tau[i].Conjugate() / dec.tau[i];
                return result;
            }

            public override Matrix<Complex<A>> GetInverse(bool overwrite)
            {
                GetCompleteFactor();
                // The inverse of a unitary Q is its conjugate transpose, taken from the cached
                // dense form.
                return _matrix.ConjugateTranspose();
            }

            public override Complex<A> EstimateConditionNumber()
            {
                return (Complex<A>)Operations<A>.One;
            }

            public override bool IsSingular() => false;


            public override int Rank(Complex<A> tolerance)
            {
                // Reported as the row count of the base matrix; the tolerance plays no part.
                return dec.BaseMatrix.RowCount;
            }

            public override Complex<A> GetValue(int row, int column)
            {
                // Single elements are not read from the implicit form, and the element setter
                // below refuses all writes.
                throw new NotSupportedException();
            }

            public override void SetValue(Complex<A> value, int row, int column)
            {
                throw new InvalidOperationException();
            }

            public override bool IsElementWritable(int row, int column) => false;

            public override bool IsSparse => false;
        }
    }
}
