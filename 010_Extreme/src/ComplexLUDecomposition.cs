/*
 * Factors a complex matrix into a row-permuted product of a lower and an upper triangular factor,
 * one of which has a unit diagonal. It then reuses those factors to solve linear systems, count
 * rank, invert the matrix and estimate its condition number. The public operations reach the
 * factorization through DecomposeCore, directly or via Decompose. DecomposeCore runs it once,
 * records singularity, builds the permutations and triangular factors, and sets Done so that later
 * calls skip the work. The fields factors, pivots, oneNorm and factorStorage are filled by that
 * first run and read by every later method.
 */
namespace Extreme
{
    using Extreme.Collections;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;
    using System;

    internal class ComplexLUDecomposition<T> : LUDecomposition<Complex<T>>
    {
        /// <summary>
        /// Dense working matrix that receives the packed factors. It is the base matrix itself only
        /// when that matrix is dense and overwriting was allowed; otherwise it is a dense copy.
        /// </summary>
        private DenseMatrix<Complex<T>> factors;
        /// <summary>
        /// Row interchanges from the factorization, with one entry per diagonal position.
        /// </summary>
        private PivotVector pivots;
        /// <summary>
        /// Real part of the matrix one-norm, taken before factoring. Rank scales its default
        /// tolerance by it, and the condition estimate passes it to the core routine.
        /// </summary>
        private T oneNorm;
        private Array2D<Complex<T>> factorStorage;
        private T singularityTolerance = Operations<T>.Epsilon;

        public ComplexLUDecomposition(Matrix<Complex<T>> matrix, bool overwriteBaseMatrix) : base(matrix, overwriteBaseMatrix)
        {
            if (matrix == null)
            {
                throw new ArgumentNullException("matrix");
            }
            // The pivot tolerance grows with the smaller dimension: for a 3 by 5 matrix it is 3
            // times epsilon.
            singularityTolerance = Operations<T>.Multiply(Operations<T>.Epsilon, Operations<T>.FromInt32(Math.Min(matrix.RowCount, matrix.ColumnCount)));
        }

        public override void Decompose()
        {
            DecomposeCore(true);
        }

        /// <summary>
        /// Returns true only when this call did the factorization, and false when an earlier call
        /// already had. Callers use the flag to know whether factorStorage is still the fresh
        /// result. With storeFactors false, the factored storage is not passed to factors.EG here,
        /// so the caller must do that step.
        /// </summary>
        private bool DecomposeCore(bool storeFactors)
        {
            if (base.Done)
            {
                return false;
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
            // Computed before the core routine overwrites the entries with factors.
            this.oneNorm = factors.OneNorm().Re;
            // The pivot array has min(rows, columns) slots while the permutation spans all rows: a
            // 4 by 6 matrix gets 4 slots over 4 rows.
            this.pivots = new PivotVector(this.factors.RowCount, new int[Math.Min(this.factors.RowCount, this.factors.ColumnCount)]);
            int info = 0;
            this.factorStorage = this.factors.EG();
            CoreImplementations<T>.Decompositions.LUDecompose(this.factors.RowCount, this.factors.ColumnCount, factorStorage, this.pivots.O, out info);
            if (storeFactors)
            {
                this.factors.EG(this.factorStorage);
            }
            // A positive info marks the matrix singular outright. Otherwise the smallest diagonal
            // magnitude is compared with the tolerance, so nearly zero pivots also mark it
            // singular.
            if (info > 0)
            {
                base.SetSingular();
            }
            else
            {
                T minNonZero = Vector.AbsoluteMin(this.factors.GetDiagonal(0));
                if (Operations<T>.LessThanOrEqual(minNonZero, this.singularityTolerance))
                {
                    base.SetSingular();
                }
            }
            // Only rows are pivoted, so the column permutation is the identity.
            base.RowPermutation = this.pivots.ToPermutation();
            base.ColumnPermutation = new Permutation(this.BaseMatrix.ColumnCount);
            // Column-major storage puts the unit diagonal on the lower factor and trims the
            // factors: a 4 by 6 matrix gives a 4 by 6 upper and a 4 by 4 lower factor. Row-major
            // storage puts the unit diagonal on the upper factor instead.
            if (this.factors.ElementOrder == MatrixElementOrder.ColumnMajor)
            {
                base.UpperTriangularFactor = Matrix.ExtractUpperTriangle(this.factors, Math.Min(this.factors.RowCount, this.factors.ColumnCount), this.factors.ColumnCount, MatrixDiagonal.NonUnitDiagonal);
                base.LowerTriangularFactor = Matrix.ExtractLowerTriangle(this.factors, this.factors.RowCount, Math.Min(this.factors.RowCount, this.factors.ColumnCount), MatrixDiagonal.UnitDiagonal);
            }
            else
            {
                base.UpperTriangularFactor = Matrix.ExtractUpperTriangle(this.factors, MatrixDiagonal.UnitDiagonal);
                base.LowerTriangularFactor = Matrix.ExtractLowerTriangle(this.factors, MatrixDiagonal.NonUnitDiagonal);
            }
            // Done is set even when the matrix is singular, so later solves reuse this result and
            // throw instead of factoring again.
            base.Done = true;
            return true;
        }

        public override Vector<Complex<T>> SolveInto(TransposeOperation operation, Vector<Complex<T>> rightHandSide, Vector<Complex<T>> result)
        {
            CC.O(this, null);
            CC.O(rightHandSide, "rightHandSide");
            if (this.BaseMatrix.RowCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            }
            // When this call did the factoring, factorStorage already holds the fresh factors and
            // has not yet been passed back.
            bool decomposedNow = this.DecomposeCore(false);
            if (base.IsSingular())
            {
                // Before throwing on a singular matrix just factored in row-major order, the
                // storage is passed back, since DecomposeCore was told not to.
                if (decomposedNow && (this.factors.ElementOrder == MatrixElementOrder.RowMajor))
                {
                    this.factors.EG(this.factorStorage);
                }
                throw new MatrixSingularException();
            }
            if (result == null)
            {
                result = Vector.Create<Complex<T>>(rightHandSide.Length);
            }
            else if (result.Length != rightHandSide.Length)
            {
                throw DC.AB("rightHandSide", "result");
            }
            // The solve overwrites the copy of the right-hand side held in result.
            result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);
            DenseVector<Complex<T>> vector = result.AsDenseVector();
            int info = 0;
            // Storage is fetched again only when the factors came from an earlier call.
            if (!decomposedNow)
            {
                this.factorStorage = this.factors.EG();
            }
            Array1D<Complex<T>> storage = vector.EG();
            // The single right-hand side is viewed as a length-by-1 array.
            CoreImplementations<T>.Decompositions.LUSolve(operation, base.RowCount, 1, factorStorage, this.pivots.O, storage.AsArray2DFrom(0, result.Length), out info);
            this.factors.EG(this.factorStorage);
            vector.EG(storage);
            return vector.CopyTo(result);
        }

        /// <summary>
        /// Follows the vector overload, but solves every column of rightHandSide in one call. A
        /// supplied result must match both of its dimensions.
        /// </summary>
        public override Matrix<Complex<T>> SolveInto(TransposeOperation operation, Matrix<Complex<T>> rightHandSide, Matrix<Complex<T>> result)
        {
            CC.O(this, null);
            CC.O(rightHandSide, "rightHandSide");
            if (this.BaseMatrix.RowCount != rightHandSide.RowCount)
            {
                throw CN.O("rightHandSide");
            }
            bool decomposedNow = this.DecomposeCore(false);
            if (base.IsSingular())
            {
                if (decomposedNow && (this.factors.ElementOrder == MatrixElementOrder.RowMajor))
                {
                    this.factors.EG(this.factorStorage);
                }
                throw new MatrixSingularException();
            }
            if (result == null)
            {
                result = Matrix.Create<Complex<T>>(rightHandSide.RowCount, rightHandSide.ColumnCount);
            }
            else
            {
                if (result.RowCount != rightHandSide.RowCount)
                {
                    throw CN.O("rightHandSide", "result");
                }
                if (result.ColumnCount != rightHandSide.ColumnCount)
                {
                    throw CN.V("rightHandSide", "result");
                }
            }
            result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);
            DenseMatrix<Complex<T>> matrix = result.AsDenseMatrix();
            int info = 0;
            if (!decomposedNow)
            {
                factorStorage = this.factors.EG();
            }
            Array2D<Complex<T>> storage = matrix.EG();
            CoreImplementations<T>.Decompositions.LUSolve(operation, base.RowCount, result.ColumnCount, factorStorage, this.pivots.O, storage, out info);
            this.factors.EG(this.factorStorage);
            matrix.EG(storage);
            return matrix.CopyTo(result);
        }

        /// <summary>
        /// Counts the diagonal entries of the packed factors whose magnitude reaches the real part
        /// of tolerance. A negative real part selects epsilon times the larger dimension times
        /// oneNorm: a 3 by 5 matrix with one-norm 10 gets 50 epsilon.
        /// </summary>
        public override int Rank(Complex<T> tolerance)
        {
            this.Decompose();
            if (Operations<T>.Sign(tolerance.Re) < 0)
            {
                tolerance = Operations<T>.Multiply(Operations<T>.Multiply(Operations<T>.Epsilon, Operations<T>.FromInt32(Math.Max(base.BaseMatrix.RowCount, base.BaseMatrix.ColumnCount))), this.oneNorm);
            }
            Vector<Complex<T>> diagonal = this.factors.GetDiagonal(0);
            int rank = 0;
            for (int i = 0; i < diagonal.Length; i++)
            {
                if (Operations<T>.GreaterThanOrEqual(diagonal[i].Magnitude, tolerance.Re))
                {
                    rank++;
                }
            }
            return rank;
        }

        /// <summary>
        /// Requires a square, nonsingular matrix. With overwrite the inversion runs in the factors
        /// themselves, so this object's factors then hold the inverse; otherwise a dense copy is
        /// inverted.
        /// </summary>
        public override Matrix<Complex<T>> GetInverse(bool overwrite)
        {
            if (this.BaseMatrix.RowCount != this.BaseMatrix.ColumnCount)
            {
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquare"));
            }
            this.DecomposeCore(true);
            if (base.IsSingular())
            {
                throw new MatrixSingularException();
            }
            DenseMatrix<Complex<T>> inverse;
            if (overwrite)
            {
                inverse = this.factors;
            }
            else
            {
                inverse = this.factors.ToDenseMatrix();
            }
            int info;
            CoreImplementations<T>.Decompositions.LUInvert(inverse.RowCount, inverse.Storage, this.pivots.O, out info);
            return inverse;
        }

        /// <summary>
        /// Returns the reciprocal of the reciprocal condition estimate that is computed from the
        /// factors and oneNorm. An estimate of 0.01 gives 100.
        /// </summary>
        public override Complex<T> EstimateConditionNumber()
        {
            bool decomposedNow = this.DecomposeCore(false);
            if (!decomposedNow)
            {
                this.factorStorage = this.factors.EG();
            }
            int info;
            T reciprocalCondition;
            CoreImplementations<T>.Decompositions.LUEstimateCondition(MatrixNorm.OneNorm, this.factors.RowCount, this.factorStorage, this.oneNorm, out reciprocalCondition, out info);
            this.factors.EG(this.factorStorage);
            return Operations<T>.Reciprocal(reciprocalCondition);
        }
    }
}
