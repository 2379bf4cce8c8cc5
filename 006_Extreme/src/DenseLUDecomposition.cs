/*
 * Factors a dense matrix into a unit lower-triangular L and an upper-triangular U with row
 * pivoting, through one call to the core LU routine. That in-place factorization is then reused
 * for solves, inversion, rank and condition estimates. The private Decompose(bool) does the work
 * once and reports whether this call did it. Callers that get false re-read the factored storage
 * before passing it to the core routines, and each of those calls writes the storage back
 * afterwards. The one-norm, recorded before factoring, feeds the condition estimate and the rank
 * tolerance.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Collections;

namespace Extreme
{
    internal class DenseLUDecomposition<A>: LUDecomposition<A>
    {
        public DenseLUDecomposition(Matrix<A> matrix, bool overwrite) :
            base(matrix, overwrite)
        {
            Contract.Ensure<ArgumentNullException>(matrix != null, "matrix");
            // Overwrites the field initializer's plain epsilon with ε·min(m, n); a 3×5 matrix gets
            // 3ε, the threshold for small pivots in Decompose.
            epsilon = Operations<A>.Multiply(Operations<A>.Epsilon,
                Operations<A>.FromInt32(Math.Min(matrix.RowCount, matrix.ColumnCount)));
        }

        public override void Decompose()
        {
            Decompose(true);
        }

        /// <summary>
        /// The factored storage is always written back into the matrix, so the pivot check and the
        /// factors below read the factors. The return value is true only when this call
        /// performed the factorization.
        /// </summary>
        private bool Decompose(bool preserve)
        {
            if (Done)
                return false;

            if (null == factorization)
            {
                if (BaseMatrix is DenseMatrix<A> && Overwrite)
                    factorization = (DenseMatrix<A>)BaseMatrix;
                else
                    factorization = BaseMatrix.ToDenseMatrix();
            }

            // Taken before the core routine runs, so it is the norm of the unfactored matrix,
            // which EstimateConditionNumber needs.
            matrixNorm = factorization.OneNorm();

            // Room for min(m, n) pivot indices over m rows.
            permutation = new PivotVector(factorization.RowCount,
                new int[Math.Min(factorization.RowCount, factorization.ColumnCount)]);

            int status = 0;

            matrixStorage = factorization.GetStorage();

            CoreImplementations<A>.Decompositions.LUDecompose(
                factorization.RowCount,
                factorization.ColumnCount,
                matrixStorage,
                permutation.PivotStorage,
                out status);

            factorization.SetStorage(matrixStorage);

            // A positive status marks the matrix singular outright. Otherwise any diagonal entry
            // of the factored storage with magnitude below epsilon does, for example 1e-20 against
            // 3ε.
            if (status > 0)
                SetSingular();
            else
            {
                ArraySlice<A> diagonal = factorization.Storage.Diagonal(0);
                int dim = Math.Min(factorization.RowCount, factorization.ColumnCount);
                for (int idx = 0; idx < dim; idx++)
                {
                    if (Operations<A>.LessThan(Operations<A>.Abs(diagonal[idx]), epsilon))
                    {
                        SetSingular();
                        break;
                    }
                }
            }

            RowPermutation = permutation.ToPermutation();

            // Only rows are pivoted, so the column permutation is the identity of size n.
            ColumnPermutation = new Permutation(BaseMatrix.ColumnCount);

            // In column-major storage, U holds the first min(m, n) rows and L has a unit diagonal.
            // Row-major storage is written back in its own order, so L keeps the unit diagonal.
            if (factorization.ElementOrder == MatrixElementOrder.ColumnMajor)
            {
                UpperTriangularFactor = Matrix.ExtractUpperTriangle(factorization,
                    Math.Min(factorization.RowCount, factorization.ColumnCount), factorization.ColumnCount,
                    MatrixDiagonal.NonUnitDiagonal);
                LowerTriangularFactor = Matrix.ExtractLowerTriangle(factorization,
                    factorization.RowCount, Math.Min(factorization.RowCount, factorization.ColumnCount),
                    MatrixDiagonal.UnitDiagonal);
            }
            else
            {
                UpperTriangularFactor = Matrix.ExtractUpperTriangle(factorization,
                    MatrixDiagonal.NonUnitDiagonal);
                LowerTriangularFactor = Matrix.ExtractLowerTriangle(factorization,
                    MatrixDiagonal.UnitDiagonal);
            }

            Done = true;

            return true;
        }

        public override Vector<A> SolveInto(
            TransposeOperation operation,
            Vector<A> rightHandSide,
            Vector<A> result)
        {
            Contract.EnsureNotDisposed(this);
            Contract.Ensure<ArgumentNullException>(rightHandSide != null, "rightHandSide");

            if (BaseMatrix.RowCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length,
                    "rightHandSide", DimensionType.Row);

            // Returns false when an earlier call did the factoring; matrixStorage is then re-read
            // below before solving.
            bool preserve = Decompose(false);

            if (IsSingular())
            {
                // Before throwing, writes back the factored storage, so the decomposition stays
                // consistent.
                if (preserve && factorization.ElementOrder == MatrixElementOrder.RowMajor)
                    factorization.SetStorage(matrixStorage);

                throw new MatrixSingularException();
            }

            // A missing result is created with the right-hand side's length; a given result must
            // match that length.
            if (result == null)
                result = Vector.Create<A>(rightHandSide.Length);
            else if (result.Length != rightHandSide.Length)
                throw VectorExceptions.CreateIncompatibleVector("rightHandSide", "result");

            DenseVector<A> vectorResult = result.AsDenseVector();
            Vector<A> temporaryVector = rightHandSide.CopyTo(vectorResult);

            int status = 0;

            if (!preserve)
                matrixStorage = factorization.GetStorage();

            Array1D<A> resultStorage = vectorResult.GetStorage();

            // The right-hand side is solved as an n×1 matrix view over the result's storage, which
            // the solution overwrites.
            CoreImplementations<A>.Decompositions.LUSolve(
                operation,
                RowCount,
                1,
                matrixStorage,
                permutation.PivotStorage,
                resultStorage.AsArray2DFrom(0, result.Length),
                out status);

            // Both storages are written back, the factored one so that later solves and estimates
            // can fetch it again.
            factorization.SetStorage(matrixStorage);
            vectorResult.SetStorage(resultStorage);

            // A solution of Aᵀx = b is indexed like the rows of the base matrix and one of Ax = b
            // like its columns; that index is added to the result's attributes.
            return vectorResult.CopyTo(result).SetAttributes(result.Attributes.Add(
                operation == TransposeOperation.Transpose ? BaseMatrix.RowIndex :
                    BaseMatrix.ColumnIndex), ArrayAttributes.None);
        }

        public override Matrix<A> SolveInto(
            TransposeOperation operation,
            Matrix<A> rightHandSide,
            Matrix<A> result)
        {
            Contract.EnsureNotDisposed(this);
            Contract.Ensure<ArgumentNullException>(rightHandSide != null, "rightHandSide");

            if (BaseMatrix.RowCount != rightHandSide.RowCount)
                throw MatrixExceptions.CreateRowCountMismatch("rightHandSide");

            bool preserve = Decompose(false);

            if (IsSingular())
            {
                if (preserve && factorization.ElementOrder == MatrixElementOrder.RowMajor)
                    factorization.SetStorage(matrixStorage);

                throw new MatrixSingularException();
            }

            if (result == null)
                result = Matrix.Create<A>(rightHandSide.RowCount, rightHandSide.ColumnCount);
            else
            {
                if (result.RowCount != rightHandSide.RowCount)
                    throw MatrixExceptions.CreateRowCountMismatch("rightHandSide", "result");

                if (result.ColumnCount != rightHandSide.ColumnCount)
                    throw MatrixExceptions.CreateColumnCountMismatch("rightHandSide", "result");
            }

            DenseMatrix<A> matrixResult = result.AsDenseMatrix();
            Matrix<A> tempResult = rightHandSide.CopyTo(matrixResult);

            int status = 0;

            if (!preserve)
                matrixStorage = factorization.GetStorage();

            Array2D<A> resultStorage = matrixResult.GetStorage();

            // Solves for all columns of the right-hand side at once, in place in the result's
            // storage.
            CoreImplementations<A>.Decompositions.LUSolve(
                operation,
                RowCount,
                result.ColumnCount,
                matrixStorage,
                permutation.PivotStorage,
                resultStorage,
                out status);

            factorization.SetStorage(matrixStorage);
            matrixResult.SetStorage(resultStorage);

            return matrixResult.CopyTo(result);
        }

        public override int Rank(A tolerance)
        {
            Decompose();

            // The tolerance is passed through CheckTolerance, together with the matrix and its
            // recorded one-norm, before counting.
            Decomposition<A>.CheckTolerance(ref tolerance, BaseMatrix, matrixNorm);

            Vector<A> diagonal = factorization.GetDiagonal(0);

            int rank = 0;

            // Counts diagonal entries of the factors with magnitude at least tolerance: 5, 1e-20
            // and 2 with tolerance 1e-10 give rank 2.
            for (int index = 0; index < diagonal.Length; index++)
            {
                if (Operations<A>.GreaterThanOrEqual(Operations<A>.Abs(diagonal[index]), tolerance))
                    rank++;
            }

            return rank;
        }

        public override Matrix<A> GetInverse(bool overwrite)
        {
            // The shape check comes before any factoring, and singular matrices are rejected after
            // it.
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw new DimensionMismatchException(ResourceStrings.GetString("matrixNotSquare"));

            Decompose();

            if (IsSingular())
                throw new MatrixSingularException();

            DenseMatrix<A> work;
            // With overwrite, the factorization object itself is handed to LUInvert and returned;
            // otherwise a dense copy is.
            if (overwrite)
                work = factorization;
            else
                work = factorization.ToDenseMatrix();

            int status;
            CoreImplementations<A>.Decompositions.LUInvert(
                work.RowCount, work.Storage,
                permutation.PivotStorage, out status);

            return work;
        }

        public override A EstimateConditionNumber()
        {
            bool preserve = this.Decompose(false);

            if (!preserve)
                matrixStorage = factorization.GetStorage();

            int status;
            A reciprocalConditionNumber;
            // The routine gives a reciprocal estimate in the one-norm from the factors and the
            // original norm; an estimate of 0.01 gives a condition number of 100.
            CoreImplementations<A>.Decompositions.LUEstimateCondition(MatrixNorm.OneNorm,
                factorization.RowCount, matrixStorage,
                matrixNorm, out reciprocalConditionNumber, out status);

            factorization.SetStorage(matrixStorage);
            return Operations<A>.Reciprocal(reciprocalConditionNumber);
        }

        private DenseMatrix<A> factorization;
        private PivotVector permutation;
        private A matrixNorm;
        /// <summary>
        /// Storage taken out of the factorization and shared between Decompose and the later core
        /// calls.
        /// </summary>
        private Array2D<A> matrixStorage;
        private A epsilon = Operations<A>.Epsilon;
    }
}
