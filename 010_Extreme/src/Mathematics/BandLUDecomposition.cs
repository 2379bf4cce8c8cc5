/*
 * Computes a pivoted LU factorization of a band matrix, then uses it to solve systems, estimate
 * rank, form an inverse and estimate the condition number. The factorization is lazy: every public
 * operation calls Decompose first, and the Done flag makes later calls reuse the same factors.
 * Decompose fills the shared fields: the band factor storage, the row pivots, both bandwidths and
 * the original one-norm. The solve, rank, inverse and condition methods only read these fields and
 * pass them to the band routines in Decompositions.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.CoreImplementations;

namespace Extreme.Mathematics
{
    internal class BandLUDecomposition : LUDecomposition
    {
        private const double MachineEpsilon = 2.220446049250313e-16;

        /// <summary>
        /// Copied from the matrix in Decompose; until then they are zero and the storage layout
        /// below is meaningless.
        /// </summary>
        private int lowerBandWidth;
        private int upperBandWidth;
        /// <summary>
        /// Band storage of both factors. It starts lowerBandWidth rows above the matrix's own band,
        /// so the upper factor can widen to lower plus upper bandwidth when rows are interchanged.
        /// </summary>
        private Array2D<double> decomposition;
        /// <summary>
        /// Row interchanges from the factorization, one entry for each of the min(rows, columns)
        /// pivot steps.
        /// </summary>
        private PivotVector pivot;
        private double oneNorm;
        private double scaledEpsilon = MachineEpsilon;

        public BandLUDecomposition(BandMatrix bandMatrix, bool overwriteMatrix)
            : base(bandMatrix, overwriteMatrix)
        {
            if (object.ReferenceEquals(bandMatrix, null))
                throw new ArgumentNullException("bandMatrix");
            scaledEpsilon = MachineEpsilon * Math.Min(bandMatrix.RowCount,
                bandMatrix.ColumnCount);
        }

        public override void Decompose()
        {
            // Without this guard a second call would factor storage that already holds L and U.
            if (Done)
                return;
            var bandMatrix = base.BaseMatrix as BandMatrix;
            lowerBandWidth = bandMatrix.LowerBandwidth;
            upperBandWidth = bandMatrix.UpperBandwidth;
            // Storage is chosen only once, so the overwrite-or-copy decision below is never
            // repeated.
            if (decomposition.IsVoid)
            {
                // In overwrite mode the factors replace the caller's band storage, so the original
                // matrix values are lost; that storage is used only when it was allocated with the
                // extra rows, otherwise a copy is made.
                if (base.Overwrite && bandMatrix.Storage.Offset >= lowerBandWidth)
                    decomposition =
                        ((BandMatrix) (base.BaseMatrix)).Storage
                            .From(-lowerBandWidth, 0);
                else
                    decomposition =
                        bandMatrix.ToGeneralBandMatrix(true)
                            .Storage.From(-lowerBandWidth, 0);
            }
            // Taken before factoring, because in overwrite mode the factorization destroys the
            // values the norm needs; Rank and EstimateConditionNumber read it later.
            oneNorm = bandMatrix.OneNorm();

            pivot =
                new PivotVector(bandMatrix.RowCount,
                    new int[Math.Min(bandMatrix.RowCount,
                        bandMatrix.ColumnCount)]);


            int resultInfo = 0;
            Decompositions.BandLUDecompose(bandMatrix.RowCount, bandMatrix.ColumnCount,
                lowerBandWidth, upperBandWidth, decomposition, pivot.Display, out resultInfo);
            // A positive code marks the matrix as singular, but the factors and permutations below
            // are still set, so Rank can still use them.
            if (resultInfo > 0)
            {
                SetSingular();
            }
            base.RowPermutation = pivot.ToPermutation();
            // Only rows are pivoted, so the column permutation is the identity.
            base.ColumnPermutation = new Permutation(bandMatrix.ColumnCount);

            // U shares the factor storage and uses lowerBandWidth + upperBandWidth superdiagonals
            // to make room for fill-in from pivoting.
            base.UpperTriangularFactor =
                new BandMatrix(MatrixTriangle.Upper,
                    Math.Min(bandMatrix.RowCount, bandMatrix.ColumnCount),
                    bandMatrix.ColumnCount,
                    lowerBandWidth + upperBandWidth, MatrixDiagonal.NonUnitDiagonal,
                    decomposition);
            // The multipliers of L start just below the diagonal row of U; for lower 1 and upper 2
            // the diagonal of U is storage row 3 and L begins at row 4. Its unit diagonal is
            // implied and not stored.
            base.LowerTriangularFactor =
                new BandMatrix(MatrixTriangle.Lower, bandMatrix.RowCount,
                    Math.Min(bandMatrix.RowCount, bandMatrix.ColumnCount),
                    lowerBandWidth, MatrixDiagonal.UnitDiagonal,
                    decomposition.From(lowerBandWidth + upperBandWidth + 1, 0));
            base.Done = true;
        }
        public override DenseVector Solve(DenseVector rightHandSide,
            bool overwrite)
        {
            if (object.ReferenceEquals(rightHandSide, null))
                throw new ArgumentNullException("rightHandSide");
            // Solving needs a square matrix; the right-hand side length must match the row count.
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw LinearAlgebraHelpers.CreateMatrixNotSquareException();
            if (BaseMatrix.RowCount != rightHandSide.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "rightHandSide", DimensionType.Row);
            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();
            var result = rightHandSide;
            // The vector is cloned unless the caller allows its storage to be overwritten with the
            // solution.
            if (!overwrite)
                result = (DenseVector) rightHandSide.Clone();
            int resultInfo = 0;
            var rhs = result.GetStorage();
            // The vector storage is passed as a one-column 2D array, so the same routine serves
            // vectors and matrices.
            Decompositions.BandLUSolve(TransposeOperation.None, RowCount, lowerBandWidth,
                upperBandWidth, 1, decomposition,
                pivot.Display, rhs.AsArray2DFrom(0,result.Length), out resultInfo);
            result.SetStorage(rhs);

            return result;
        }

        public override DenseMatrix Solve(DenseMatrix rightHandSide, bool overwrite)
        {
            if (object.ReferenceEquals(rightHandSide, null))
                throw new ArgumentNullException("rightHandSide");
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw LinearAlgebraHelpers.CreateMatrixNotSquareException();
            if (BaseMatrix.RowCount != rightHandSide.RowCount)
                throw LinearAlgebraHelpers.CreateDimensionMismatchException("rightHandSide");
            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();
            var result = rightHandSide;
            // Each column of the matrix is a separate right-hand side and is solved in place in
            // the result's storage.
            if (!overwrite)
                result = (DenseMatrix) rightHandSide.Clone();
            int resultInfo = 0;
            var rhs = result.GetStorage();
            Decompositions.BandLUSolve(TransposeOperation.None, RowCount, lowerBandWidth,
                upperBandWidth, result.ColumnCount, decomposition,
                pivot.Display, rhs, out resultInfo);
            result.SetStorage(rhs);

            return result;
        }

        public override DenseMatrix SolveTranspose(DenseMatrix rightHandSide,
            bool overwrite)
        {
            if (object.ReferenceEquals(rightHandSide, null))
                throw new ArgumentNullException("rightHandSide");
            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();
            var result = rightHandSide;
            if (!overwrite)
                result = (DenseMatrix) rightHandSide.Clone();
            int resultInfo = 0;
            var rhs = result.GetStorage();
            // Uses the same factors to solve the transposed system, with no extra factorization.
            Decompositions.BandLUSolve(TransposeOperation.Transpose, RowCount, lowerBandWidth,
                upperBandWidth, result.ColumnCount, decomposition,
                pivot.Display, rhs, out resultInfo);
            result.SetStorage(rhs);

            return result;
        }

        public override DenseVector SolveTranspose(DenseVector rightHandSide,
            bool overwrite)
        {
            if (object.ReferenceEquals(rightHandSide, null))
                throw new ArgumentNullException("rightHandSide");
            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();
            var result = rightHandSide;
            if (!overwrite)
                result = (DenseVector) rightHandSide.Clone();
            int resultInfo = 0;
            var rhs = result.GetStorage();
            // Transposed solve for a single right-hand side, viewed as a one-column array.
            Decompositions.BandLUSolve(TransposeOperation.Transpose, RowCount, lowerBandWidth,
                upperBandWidth, 1, decomposition,
                pivot.Display, rhs.AsArray2DFrom(0, result.Length), out resultInfo);
            result.SetStorage(rhs);

            return result;
        }

        public override int Rank(double tolerance)
        {
            Decompose();
            // A negative tolerance picks a default: for a 4x3 matrix with one-norm 10, tolerance =
            // 2.22e-16 * 4 * 10 ≈ 8.9e-15.
            if (tolerance < 0)
                tolerance = MachineEpsilon *
                    Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount) * oneNorm;
            // Storage row lowerBandWidth + upperBandWidth holds the diagonal of U.
            var diagonalVector = decomposition.Row(lowerBandWidth + upperBandWidth);
            int result = 0;
            int vectorSize = Math.Min(RowCount, ColumnCount);
            // The rank is the number of U diagonal entries whose magnitude is above the tolerance.
            for (int i = 0; i < vectorSize; i++)
            {
                if (Math.Abs(diagonalVector[i]) > tolerance)
                    result++;
            }
            return result;
        }
        public override Matrix GetInverse(bool overwriteBaseMatrix)
        {
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw new DimensionMismatchException(Resources.matrixNotSquare);
            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();

            // The inverse is found by solving A X = I: the identity is overwritten column by
            // column with the columns of the inverse.
            var result = DenseMatrix.GetIdentity(BaseMatrix.ColumnCount);
            int resultInfo;
            Decompositions.BandLUSolve(TransposeOperation.None, BaseMatrix.RowCount, lowerBandWidth,
                upperBandWidth, result.ColumnCount, decomposition,
                pivot.Display, result.Storage, out resultInfo);

            return result;
        }

        public override double EstimateConditionNumber()
        {
            Decompose();
            double rcond;

            int info;
            // Estimates the reciprocal one-norm condition number from the factors and the norm
            // saved before factoring.
            Decompositions.BandLUEstimateCondition(MatrixNorm.OneNorm, RowCount, lowerBandWidth,
                upperBandWidth,
                decomposition,
                pivot.Display, oneNorm,
                out rcond, out info);
            // A reciprocal estimate of zero gives positive infinity under double division.
            return 1 / rcond;
        }
    }
}
