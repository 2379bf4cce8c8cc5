/*
 * Computes the singular value decomposition of a dense matrix through the core routine, allocating
 * singular-vector matrices only when some vectors are requested. Decompose picks the routine's job
 * code from the requested factors, stores the singular values and marks the decomposition singular
 * when the last value is exactly zero. Done makes repeated calls do nothing.
 */
using Extreme;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using System;

namespace Extreme {
    internal class XLB<A> : SingularValueDecomposition<A> {
        public XLB(DenseMatrix<A> matrix, SingularValueDecompositionFactors factors, bool overwrite)
            : base(matrix, factors, overwrite) {
        }

        public override void Decompose() {
            if (Done) {
                return;
            }

            // With Overwrite set and a dense base, the base matrix's own storage goes to the
            // routine; any other base is first copied to a dense matrix.
            DenseMatrix<A> matrix = null;
            if (Overwrite) {
                matrix = BaseMatrix as DenseMatrix<A>;
            }

            if (matrix == null) {
                matrix = BaseMatrix.ToDenseMatrix();
            }

            int rowCount = matrix.RowCount;
            int columnCount = matrix.ColumnCount;
            int count = Math.Min(rowCount, columnCount);
            Array2D<A> leftStorage = Array2D<A>.Empty;
            Array2D<A> rightStorage = Array2D<A>.Empty;
            A[] values = new A[count];
            bool wantLeft = (RequestedFactors & SingularValueDecompositionFactors.LeftSingularVectors) == SingularValueDecompositionFactors.LeftSingularVectors;
            bool wantRight = (RequestedFactors & SingularValueDecompositionFactors.RightSingularVectors) == SingularValueDecompositionFactors.RightSingularVectors;
            // Thin holds only when exactly the Thin factors are requested; then both vector
            // matrices keep count columns. A 5×3 matrix gives 5×3 and 3×3 instead of 5×5 and 3×3.
            bool thin = RequestedFactors == SingularValueDecompositionFactors.Thin;
            if (wantLeft | wantRight) {
                var left = Matrix.Create<A>(rowCount, thin ? count : rowCount);
                leftStorage = left.Storage;
                base.LeftSingularVectors = left;
            }

            if (wantLeft | wantRight) {
                var right = new DenseMatrix<A>(columnCount, thin ? count : columnCount, MatrixElementOrder.RowMajor);
                rightStorage = right.Storage;
                base.RightSingularVectors = right;
            }

            // 'S' goes with the count-column matrices allocated above, 'A' with the full square
            // ones, and 'N' when no vectors are requested, so empty storage is passed.
            char job = wantLeft | wantRight ? (thin ? 'S' : 'A') : 'N';
            CoreImplementations<A>.Decompositions.SingularValueDecompose(job, rowCount, columnCount, matrix.Storage, values, leftStorage, rightStorage, out int info);
            // A nonzero status means the routine did not finish, so no factors are stored and Done
            // stays false.
            if (info != 0) {
                throw new ArithmeticException("The singular value decomposition did not complete (status " + info + ").");
            }
            base.SingularValues = Vector.Create<A>(count, values, true, ArrayMutability.MutableStructure);
            // Only an exact zero in the last singular value marks the decomposition singular; no
            // tolerance is applied.
            if (Operations<A>.IsZero(values[values.Length - 1])) {
                SetSingular();
            }

            Done = true;
        }
    }
}
