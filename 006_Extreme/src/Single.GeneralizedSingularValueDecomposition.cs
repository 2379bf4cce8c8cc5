/*
 * Computes the generalized singular value decomposition of a pair of dense matrices, A (m×n) and B
 * (p×n), through a core routine, then builds the value vectors, the rank and the upper triangular
 * factor from what that routine leaves in its arrays. Both inputs are overwritten in place when
 * Overwrite is set and they are dense; otherwise copies are used. The routine's outputs k and l
 * drive every step after the call: k+l is the rank, the count of generalized values and the size
 * of the triangular block copied out of the overwritten storage.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    /// <summary>
    /// Represents the generalized singular value decomposition of a pair of dense matrices.
    /// </summary>
    internal class LLB<A> : GeneralizedSingularValueDecomposition<A>
    {
        public LLB(DenseMatrix<A> a, DenseMatrix<A> b, GeneralizedSingularValueDecompositionFactors c, bool e) : base(a, b, c, e)
        {
        }
        public override void Decompose()
        {
            if (Done)
                return;

            DenseMatrix<A> matrix = null;

            if (Overwrite)
                matrix = BaseMatrix as DenseMatrix<A>;

            if (matrix == null)
                matrix = BaseMatrix.ToDenseMatrix();

            DenseMatrix<A> secondaryMatrix = null;

            if (Overwrite)
                secondaryMatrix = SecondaryBaseMatrix as DenseMatrix<A>;

            if (secondaryMatrix == null)
                secondaryMatrix = SecondaryBaseMatrix.ToDenseMatrix();

            int rowCount = matrix.RowCount;
            int columnCount = matrix.ColumnCount;
            int secondaryRowCount = secondaryMatrix.RowCount;

            int rank = Math.Min(rowCount, columnCount);

            Array2D<A> u = Array2D<A>.Empty;
            Array2D<A> v = Array2D<A>.Empty;
            Array2D<A> q = Array2D<A>.Empty;

            // alpha and beta have one entry per column n, not per min(m, n), and iwork is sized
            // the same.
            A[] alpha = new A[columnCount];
            A[] beta = new A[columnCount];
            

            bool computePrimary =
                (RequestedFactors & GeneralizedSingularValueDecompositionFactors.PrimarySingularVectors) ==
                GeneralizedSingularValueDecompositionFactors.PrimarySingularVectors;
            bool computeSecondary =
                (RequestedFactors & GeneralizedSingularValueDecompositionFactors.SecondarySingularVectors) ==
                GeneralizedSingularValueDecompositionFactors.SecondarySingularVectors;
            bool computeShared =
                (RequestedFactors & GeneralizedSingularValueDecompositionFactors.SharedFactors) ==
                GeneralizedSingularValueDecompositionFactors.SharedFactors;
            bool computeThin =
                (RequestedFactors & GeneralizedSingularValueDecompositionFactors.Thin) ==
                GeneralizedSingularValueDecompositionFactors.Thin;

            // The full m×m array is always allocated for U; Thin only narrows the matrix view to
            // its first min(m, n) columns.
            if (computePrimary)
            {
                u = new Array2D<A>(rowCount, rowCount);
                PrimarySingularVectors = Matrix.Create(rowCount, computeThin ? Math.Min(rowCount, columnCount) : rowCount, u, MatrixElementOrder.ColumnMajor, ArrayMutability.MutableValues);
            }
            if (computeSecondary)
            {
                v = new Array2D<A>(secondaryRowCount, secondaryRowCount);
                SecondarySingularVectors = Matrix.Create(secondaryRowCount, computeThin ? Math.Min(secondaryRowCount, columnCount) : secondaryRowCount, v, MatrixElementOrder.ColumnMajor, ArrayMutability.MutableValues);
            }
            DenseMatrix<A> shared = null;

            if (computeShared)
            {
                shared = Matrix.Create<A>(columnCount, columnCount);
                q = shared.Storage;
                SharedOrthogonalFactor = shared;
            }

            char jobu = computePrimary ? 'U' : 'N';
            char jobv = computeSecondary ? 'V' : 'N';
            char jobq = computeShared ? 'Q' : 'N';

            int k, l;
            int info;
            Array1D<int> iwork = new int[columnCount];

            CoreImplementations<A>.Decompositions.GeneralizedSingularValueDecompose(
                jobu, jobv, jobq, rowCount, columnCount, secondaryRowCount,
                out k , out l, matrix.Storage, secondaryMatrix.Storage, alpha, beta, u, v, q, iwork, out info);

            PrimarySingularValues = Vector.Create(alpha, true, ArrayMutability.Immutable);
            SecondarySingularValues = Vector.Create(beta, true, ArrayMutability.Immutable);

            var vector = Vector.Create<A>(columnCount);

            // Only the first k+l ratios alpha/beta are computed into the vector.
            CoreImplementations<A>.VectorFunctions.Divide(
                k + l, alpha, beta, vector.Storage);

            GeneralizedSingularValues = vector;
            // The rank falls below the full value min(m+p, n) when the pair is rank deficient; for
            // example, m=2, p=3, n=4 with k=1, l=2 gives rank 3 < 4 and marks the decomposition
            // singular.
            int tmpRank = k + l;
            int trimRank = Math.Min(rowCount + secondaryRowCount, columnCount);

            Rank = tmpRank;

            if (tmpRank < trimRank)
            {
                SetSingular();
            }
            // Thin shrinks the triangular factor to k+l rows; otherwise it keeps min(m+p, n) rows,
            // and the rows past k+l are left as created.
            if ((RequestedFactors & GeneralizedSingularValueDecompositionFactors.Thin) ==
            GeneralizedSingularValueDecompositionFactors.Thin)
            {
                trimRank = tmpRank;
            }

            // The (k+l)×(k+l) triangular block always lands in the last k+l columns of d, starting
            // at column n−k−l.
            DenseMatrix<A> d = Matrix.Create<A>(trimRank, columnCount);

            // When A has at least k+l rows, the whole triangle sits in A's storage from column
            // n−k−l, and the trimmed factor is a view of that storage, which is the base matrix
            // itself under Overwrite.
            if ((rowCount >= tmpRank))
            {
                var triangularMatrix = Matrix.CreateUpperTriangular<A>(tmpRank, tmpRank, matrix.Storage.From(0, (columnCount - (k+l))), MatrixDiagonal.NonUnitDiagonal, MatrixElementOrder.ColumnMajor);
                triangularMatrix.CopyTo(d.GetSubmatrix(0, k + l - 1, columnCount - k - l, columnCount - 1));
                TrimmedSharedTriangularFactor = triangularMatrix;
                SharedTriangularFactor = d;
            }
            else
            {

                // Otherwise the triangle is split: its first m rows come from A, and the remaining
                // k+l−m rows come from B starting at row m−k, column n+m−k−l; with m=2, n=4, k=1,
                // l=2 this copies a 1×1 block from B(1,3) into d(2,3).
                CoreImplementations<A>.RawLinearAlgebra.Copy(MatrixTriangle.Upper, rowCount, k + l, matrix.Storage.From(0, (columnCount - k - l)), d.Storage.From(0, (columnCount - k - l)));

                CoreImplementations<A>.RawLinearAlgebra.Copy(MatrixTriangle.Upper, k + l - rowCount, k + l - rowCount, secondaryMatrix.Storage.From(rowCount - k, columnCount + rowCount -k - l), d.Storage.From(rowCount, rowCount + columnCount - k - l));

                // In this branch the trimmed factor views d's own storage, so it shares elements
                // with SharedTriangularFactor.
                TrimmedSharedTriangularFactor = Matrix.CreateUpperTriangular<A>(tmpRank, tmpRank, d.Storage.From(0, (columnCount - k - l)), MatrixDiagonal.NonUnitDiagonal, MatrixElementOrder.ColumnMajor);
                SharedTriangularFactor = d;
            }

            Done = true;
        }
    }
}
