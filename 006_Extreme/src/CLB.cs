/*
 * Computes and reuses an LU factorization with row pivoting of a complex matrix. DecomposeCore
 * runs its work once per instance, guarded by Done. It fills the shared fields factors, pivots,
 * oneNorm and storage, and marks the decomposition singular on a positive info or on a pivot that
 * is too small. The two SolveInto overloads, Rank, GetInverse and EstimateConditionNumber each
 * trigger that factorization themselves. They then hand storage and pivots.O to the core routines,
 * so callers need not call Decompose first.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
namespace Extreme
{
    class CLB<T> : Mathematics.LinearAlgebra.LUDecomposition<Mathematics.Complex<T>>
    {
        /// <summary>
        /// Either BaseMatrix itself, when it is dense and Overwrite is set, or a dense copy. After
        /// factoring it holds the unit-lower factor below the diagonal and the upper factor on and
        /// above it.
        /// </summary>
        DenseMatrix<Mathematics.Complex<T>> factors;
        PivotVector pivots;
        /// <summary>
        /// Taken before factoring, so it is the one-norm of the original matrix. Rank's default
        /// tolerance and the condition estimate both read it.
        /// </summary>
        T oneNorm;
        Array2D<Mathematics.Complex<T>> storage;
        /// <summary>
        /// Replaced in the constructor by a value scaled to the matrix size.
        /// </summary>
        T singularTolerance = Mathematics.Operations<T>.Epsilon;
        public CLB(Mathematics.Matrix<Mathematics.Complex<T>> matrix, bool overwrite)
        : base(matrix, overwrite)
        {
            // The tolerance is epsilon times min(rows, columns); a 3x5 matrix gives 3·epsilon.
            CF.O(matrix, @"matrix"); singularTolerance = Mathematics.Operations<T>.Multiply(Mathematics.Operations<T>.Epsilon, Mathematics.Operations<T>.FromInt32(Math.Min(matrix.RowCount, matrix.ColumnCount)));
        }
        public override void Decompose()
        {
            DecomposeCore(true);
        }
        bool DecomposeCore(bool writeBack)
        {
            // A false return tells callers that storage was not filled by this call, so they
            // refresh it themselves.
            if (Done) {
                return false;
            }
            // With Overwrite on a dense input, factoring destroys the caller's matrix.
            if (null == factors) {
                if (BaseMatrix is DenseMatrix<Mathematics.Complex<T>> && Overwrite) {
                    factors = (DenseMatrix<Mathematics.Complex<T>>)BaseMatrix;
                }
                else {
                    factors = BaseMatrix.ToDenseMatrix();
                }
            }
            oneNorm = factors.OneNorm().Re;
            // One interchange is recorded per elimination step, hence min(rows, columns) entries.
            pivots = new PivotVector(factors.RowCount, new int[Math.Min(factors.RowCount, factors.ColumnCount)]);
            var info = 0;
            storage = factors.ftg(); Mathematics.CoreImplementations<T>.Decompositions.LUDecompose(factors.RowCount, factors.ColumnCount, storage, pivots.O, out info);
            // Written back in every case, so the pivot check and the factors below read the factors.
            factors.RG(storage);
            // A positive info from the factorization marks the matrix singular directly. Otherwise
            // a pivot that is merely tiny is caught by the tolerance test below.
            if (info > 0) {
                SetSingular();
            }
            else if (Mathematics.Operations<T>.LessThanOrEqual(Mathematics.Vector.AbsoluteMin<T>(factors.GetDiagonal(0)), singularTolerance)) {
                SetSingular();
            }
            RowPermutation = pivots.ToPermutation();
            // Only rows are pivoted, so the column permutation is the identity.
            ColumnPermutation = new Mathematics.Permutation(BaseMatrix.ColumnCount);
            // In either element order the lower factor has the unit diagonal; column-major keeps
            // only the first min(m, n) rows of U.
            if (factors.ElementOrder == Mathematics.MatrixElementOrder.ColumnMajor) {
                // For a 5x3 matrix this gives a 3x3 upper factor and a 5x3 lower factor.
                UpperTriangularFactor = Mathematics.Matrix.ExtractUpperTriangle<Mathematics.Complex<T>>(factors, Math.Min(factors.RowCount, factors.ColumnCount), factors.ColumnCount, Mathematics.MatrixDiagonal.NonUnitDiagonal);
                LowerTriangularFactor = Mathematics.Matrix.ExtractLowerTriangle<Mathematics.Complex<T>>(factors, factors.RowCount, Math.Min(factors.RowCount, factors.ColumnCount), Mathematics.MatrixDiagonal.UnitDiagonal);
            }
            else {
                UpperTriangularFactor = Mathematics.Matrix.ExtractUpperTriangle<Mathematics.Complex<T>>(factors, Mathematics.MatrixDiagonal.NonUnitDiagonal);
                LowerTriangularFactor = Mathematics.Matrix.ExtractLowerTriangle<Mathematics.Complex<T>>(factors, Mathematics.MatrixDiagonal.UnitDiagonal);
            }
            Done = true; return true;
        }
        public override Mathematics.Vector<Mathematics.Complex<T>> SolveInto(Mathematics.TransposeOperation operation, Mathematics.Vector<Mathematics.Complex<T>> rightHandSide, Mathematics.Vector<Mathematics.Complex<T>> result)
        {
            // When the factorization happens here, DecomposeCore has already written the factors
            // back, and for row-major factors they are copied back again before throwing; later
            // calls then see the same factors.
            CF.O(this, null); CF.O(rightHandSide, @"rightHandSide"); if (BaseMatrix.RowCount != rightHandSide.Length) { throw new Mathematics.DimensionMismatchException(Mathematics.DimensionType.Length, @"rightHandSide", Mathematics.DimensionType.Row); } var justDecomposed = DecomposeCore(false); if (IsSingular()) { if (justDecomposed) { if (factors.ElementOrder == Mathematics.MatrixElementOrder.RowMajor) { factors.RG(storage); } } throw new Mathematics.LinearAlgebra.MatrixSingularException(); }
            // A missing result vector is allocated; a supplied one must match the right-hand side
            // in length.
            if (result == null) {
                result = Mathematics.Vector.Create<Mathematics.Complex<T>>(rightHandSide.Length);
            }
            else if (result.Length != rightHandSide.Length) {
                throw DF.BB(@"rightHandSide", @"result");
            }
            // The right-hand side is copied into result, so the solve works in place on result and
            // leaves rightHandSide unchanged.
            result = rightHandSide.CopyToOrClone(result, Mathematics.LinearAlgebra.CloningMethod.AllElementsWritable);
            var denseResult = result.AsDenseVector();
            // If the factors came from an earlier call, storage is taken from them again; a fresh
            // factorization reuses the storage it just produced.
            var info = 0; if (!justDecomposed) { storage = factors.ftg(); }
            // The matrix order is RowCount, and the vector is passed as a single right-hand-side
            // column.
            var resultStorage = denseResult.RG(); Mathematics.CoreImplementations<T>.Decompositions.LUSolve(operation, RowCount, 1, storage, pivots.O, resultStorage.AsArray2DFrom(0, result.Length), out info); factors.RG(storage); denseResult.RG(resultStorage); return denseResult.CopyTo(result);
        }
        public override Mathematics.Matrix<Mathematics.Complex<T>> SolveInto(Mathematics.TransposeOperation operation, Mathematics.Matrix<Mathematics.Complex<T>> rightHandSide, Mathematics.Matrix<Mathematics.Complex<T>> result)
        {
            // Same flow as the vector overload: validate, factor, and on a singular fresh
            // row-major factorization copy the storage back before throwing.
            CF.O(this, null); CF.O(rightHandSide, "rightHandSide"); if (BaseMatrix.RowCount != rightHandSide.RowCount) { throw JDB.O(@"rightHandSide"); } var justDecomposed = DecomposeCore(false); if (IsSingular()) { if (justDecomposed) { if (factors.ElementOrder == Mathematics.MatrixElementOrder.RowMajor) { factors.RG(storage); } } throw new Mathematics.LinearAlgebra.MatrixSingularException(); }
            if (result == null) {
                // A missing result is allocated with the right-hand side's shape; otherwise rows
                // and columns are checked separately so that each mismatch raises its own
                // exception.
                result = Mathematics.Matrix.Create<Mathematics.Complex<T>>(rightHandSide.RowCount, rightHandSide.ColumnCount);
            }
            else {
                if (result.RowCount != rightHandSide.RowCount) {
                    throw JDB.O(@"rightHandSide", @"result");
                }
                if (result.ColumnCount != rightHandSide.ColumnCount) {
                    throw JDB.Z(@"rightHandSide", @"result");
                }
            }
            result = rightHandSide.CopyToOrClone(result, Mathematics.LinearAlgebra.CloningMethod.AllElementsWritable);
            var denseResult = result.AsDenseMatrix();
            var info = 0; if (!justDecomposed) { storage = factors.ftg(); }
            // Each column of the right-hand side is one system; all of them share the same factors
            // and pivots.
            var resultStorage = denseResult.ftg(); Mathematics.CoreImplementations<T>.Decompositions.LUSolve(operation, RowCount, result.ColumnCount, storage, pivots.O, resultStorage, out info); factors.RG(storage); denseResult.RG(resultStorage); return denseResult.CopyTo(result);
        }
        public override int Rank(Mathematics.Complex<T> tolerance)
        {
            // A negative real part selects the default tolerance epsilon·max(rows,
            // columns)·oneNorm. For example, a 4x6 matrix with a one-norm of 10 gets 60·epsilon.
            Decompose(); if (Mathematics.Operations<T>.Sign(tolerance.Re) < 0) {
                tolerance = Mathematics.Operations<T>.Multiply(Mathematics.Operations<T>.Multiply(Mathematics.Operations<T>.Epsilon, Mathematics.Operations<T>.FromInt32(Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount))), oneNorm);
            }
            // The diagonal of the factors has min(rows, columns) entries, so the rank never
            // exceeds that. Only the real part of tolerance is compared with each magnitude.
            var diagonal = factors.GetDiagonal(0); var rank = 0;
            for (var i = 0; i < diagonal.Length; i++) {
                if (Mathematics.Operations<T>.GreaterThanOrEqual(diagonal[i].Magnitude, tolerance.Re)) {
                    rank++;
                }
            }
            return rank;
        }
        public override Mathematics.Matrix<Mathematics.Complex<T>> GetInverse(bool overwrite)
        {
            // An inverse exists only for square matrices, so other shapes are rejected before any
            // factoring.
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount) { throw new Mathematics.DimensionMismatchException(Resources.GetString(@"matrixNotSquare")); }
            DecomposeCore(true); if (IsSingular()) { throw new Mathematics.LinearAlgebra.MatrixSingularException(); }
            // With overwrite the factors matrix itself becomes the result; otherwise a dense copy
            // is inverted.
            Mathematics.LinearAlgebra.DenseMatrix<Mathematics.Complex<T>> inverse; if (overwrite) { inverse = factors; } else { inverse = factors.ToDenseMatrix(); }
            System.Int32 info; Mathematics.CoreImplementations<T>.Decompositions.LUInvert(inverse.RowCount, inverse.Storage, pivots.O, out info);
            return inverse;
        }
        public override Mathematics.Complex<T> EstimateConditionNumber()
        {
            // A false return means the factors already existed, so storage is taken from them
            // again before the estimate.
            if (!DecomposeCore(false)) {
                storage = factors.ftg();
            }
            System.Int32 info;
            // The estimate uses the one-norm of the original matrix and yields the reciprocal
            // condition number. The method returns its reciprocal.
            T reciprocalCondition; Mathematics.CoreImplementations<T>.Decompositions.LUEstimateCondition(Mathematics.MatrixNorm.OneNorm, factors.RowCount, storage, oneNorm, out reciprocalCondition, out info);
            factors.RG(storage);
            return Mathematics.Operations<T>.Reciprocal(reciprocalCondition);
        }
    }
}
