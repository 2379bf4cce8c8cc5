/*
 * Computes a row-pivoted LU factorization of a general matrix when it is first needed, then uses
 * it to solve linear systems, count the rank, invert the matrix and estimate its condition number.
 * DecomposeCore holds all of the factoring: it picks or copies a dense working matrix mx, records
 * its one-norm, factors it in place, flags near-singularity and extracts the triangular factors.
 * The solve and condition methods call it with writeBack false, so each must pair mx.EG() with
 * mx.EG(factorStorage), and this includes the singular error path. Rank and GetInverse go through
 * the writeBack true path. The norm, the pivots and the factored mx are shared by every later
 * call.
 */
using System;
using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>Encapsulates the <I>LU</I> decomposition of a general matrix.</summary>
    internal class LUFactorization<T> : LUDecomposition<T>
    {
        #region Private Fields

        DenseMatrix<T> mx;
        PivotVector pv;
        T norm;
        Array2D<T> factorStorage;
        /// <summary>
        /// Replaced in the constructor by epsilon times min(rows, cols); for a 3x5 matrix of
        /// doubles this is about 3 * 2.2e-16 = 6.7e-16. It is compared directly with diagonal
        /// magnitudes and is not scaled by the norm.
        /// </summary>
        T margin = Operations<T>.Epsilon;

        #endregion Private Fields

        #region Constructors

        /// <summary>Creates an LU decomposition from a specified matrix that is either overwritten
        /// or not.</summary>
        /// <param name="matrix">The matrix to decompose.</param>
        /// <param name="overwrite"><see langword="true"/> to overwrite <paramref name="matrix"/>;
        /// otherwise, <see langword="false"/>.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public LUFactorization(Matrix<T> matrix, bool overwrite)
            : base(matrix, overwrite)
        {
            if (null == matrix)
            {
                throw new ArgumentNullException("matrix");
            }

            margin = Operations<T>.Multiply(Operations<T>.Epsilon, Operations<T>.FromInt32(Math.Min(matrix.RowCount, matrix.ColumnCount)));
        }

        #endregion Constructors

        #region Code

        #region Decompose

        /// <summary>Performs the decomposition and sets the <see cref="Done"/> property to <see langword="true"/>.</summary>
        /// <inheritdoc/>
        public override void Decompose()
        {
            // Passes true so the factored storage stays in mx, because Rank and GetInverse read mx
            // directly.
            bool leaveMutable = DecomposeCore(true);
        }

        /// <summary>
        /// Returns true only when this call performed the factoring. When writeBack is false, the
        /// factored storage is taken out of mx again before returning, and callers must restore it with
        /// mx.EG(factorStorage).
        /// </summary>
        private bool DecomposeCore(bool writeBack)
        {
            if (Done)
            {
                return false;
            }
            // mx is chosen only once. A dense BaseMatrix with Overwrite set is factored in place,
            // so the caller's matrix is destroyed; in every other case a dense copy is made.
            if (null == (Matrix<T>)mx)
            {
                if (BaseMatrix is DenseMatrix<T>)
                {
                    if (Overwrite)
                    {
                        mx = (DenseMatrix<T>)BaseMatrix;
                    }
                    else
                    {
                        mx = BaseMatrix.ToDenseMatrix();
                    }
                }
                else
                {
                    mx = BaseMatrix.ToDenseMatrix();
                }
            }
            // The norm must be taken before factoring, because LUDecompose overwrites mx. It is
            // used later for the condition estimate and the rank tolerance.
            norm = mx.OneNorm();
            // One pivot is recorded per step of elimination, which is min(rows, cols) steps.
            pv = new PivotVector(
                mx.RowCount, new Int32[Math.Min(mx.RowCount, mx.ColumnCount)]);
            int info = 0;

            factorStorage = mx.EG();
            CoreImplementations<T>.Decompositions.LUDecompose(
                mx.RowCount, mx.ColumnCount, factorStorage, (Array1D<int>)pv.O, out info);
            // The factors are placed in mx so that the pivots and factors below are read from them.
            mx.EG(factorStorage);
            // A positive info (an exactly zero pivot) marks the matrix singular, but the factors
            // are still extracted and Done is set. Later solves therefore throw without factoring
            // again.
            if (info > 0)
            {
                SetSingular();
            }
            else
            {
                // By default we use a very small diagonal element as criterion for singularity
                if (Operations<T>.LessThan(mx.GetDiagonal(0).AbsoluteMin(), margin))
                {
                    SetSingular();
                }
            }

            // Only rows are pivoted, so the column permutation is the identity over ColumnCount
            // columns.
            RowPermutation = pv.ToPermutation();
            ColumnPermutation = new Permutation(BaseMatrix.ColumnCount);

            // Store the L and U factors in this matrix
            if (mx.ElementOrder == MatrixElementOrder.ColumnMajor)
            {
                UpperTriangularFactor = mx.ExtractUpperTriangle(
                    Math.Min(mx.RowCount, mx.ColumnCount), mx.ColumnCount, MatrixDiagonal.NonUnitDiagonal);
                LowerTriangularFactor = mx.ExtractLowerTriangle(
                    mx.RowCount, Math.Min(mx.RowCount, mx.ColumnCount), MatrixDiagonal.UnitDiagonal);
            }
            else
            {
                UpperTriangularFactor = mx.ExtractUpperTriangle(
                    MatrixDiagonal.UnitDiagonal);
                LowerTriangularFactor = mx.ExtractLowerTriangle(
                    MatrixDiagonal.NonUnitDiagonal);
            }
            // This step and the true return tell the caller that factorStorage is already out of
            // mx and has to be handed back.
            if (!writeBack)
            {
                factorStorage = mx.EG();
            }
            Done = true;
            return true;
        }

        #endregion Decompose

        #region SolveInto

        /// <summary>Solves the system AX = B, with A LU decomposed and B a vector.</summary>
        /// <inheritdoc/>
        public override Vector<T> SolveInto(
            TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            CC.O(this, null);
            CC.O(rightHandSide, "rightHandSide");

            // The right-hand side must have one entry per row of A.
            if (BaseMatrix.RowCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "rightHandSide", DimensionType.Row);
            }

            // When this call did the factoring, factorStorage is already out of mx, so it is
            // returned before throwing to leave mx usable.
            bool decomposed = DecomposeCore(false);
            if (IsSingular())
            {
                if (decomposed)
                {
                    mx.EG(factorStorage);
                }
                throw new MatrixSingularException();
            }

            if (null == result)
            {
                result = Vector.Create<T>(rightHandSide.Length);
            }
            else if (result.Length != rightHandSide.Length)
            {
                throw DC.AB("rightHandSide", "result");
            }

            var dvResult = result.AsDenseVector();
            Vector<T> t = rightHandSide.CopyTo(dvResult);

            int info;
            // If an earlier call did the factoring, the storage has to be taken from mx here.
            if (!decomposed)
            {
                factorStorage = mx.EG();
            }
            var dvra_ = dvResult.EG();
            // Solves for one right-hand-side column, in place in the result buffer; operation
            // selects between A and its transpose.
            CoreImplementations<T>.Decompositions.LUSolve(
                operation, RowCount, 1,
                factorStorage, (Array1D<int>)pv.O, dvra_.AsArray2DFrom(0, result.Length),
                out info);
            // Returns the factors to mx, so later calls to Rank, GetInverse or further solves find
            // them there.
            mx.EG(factorStorage);
            dvResult.EG(dvra_);
            // The index attached to the result comes from BaseMatrix.RowIndex for a transposed
            // solve and from ColumnIndex otherwise.
            return dvResult.CopyTo(result).EG(result.rv.DB(
                operation == TransposeOperation.Transpose ?
                    BaseMatrix.RowIndex : BaseMatrix.ColumnIndex), ArrayAttributes.None);
        }

        /// <summary>Solves the system AX = B, with A LU decomposed and B a general matrix.</summary>
        /// <inheritdoc/>
        public override Matrix<T> SolveInto(
            TransposeOperation operation,
            Matrix<T> rightHandSide, Matrix<T> result)
        {
            CC.O(this, null);
            CC.O(rightHandSide, "rightHandSide");

            if (BaseMatrix.RowCount != rightHandSide.RowCount)
            {
                throw CN.O("rightHandSide");
            }

            // Follows the same take-and-return sequence as the vector overload, but solves for all
            // columns of the right-hand side at once.
            bool decomposed = DecomposeCore(false);
            if (IsSingular())
            {
                if (decomposed)
                {
                    mx.EG(factorStorage);
                }
                throw new MatrixSingularException();
            }

            if (null == result)
            {
                result = Matrix.Create<T>(rightHandSide.RowCount, rightHandSide.ColumnCount);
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

            var dmResult = result.AsDenseMatrix();
            Matrix<T> t = rightHandSide.CopyTo(dmResult);

            int info;
            if (!decomposed)
            {
                factorStorage = mx.EG();
            }
            var amdResult = dmResult.EG();
            CoreImplementations<T>.Decompositions.LUSolve(
                operation, RowCount, result.ColumnCount,
                factorStorage, (Array1D<int>)pv.O, amdResult, out info);
            mx.EG(factorStorage);
            dmResult.EG(amdResult);
            return dmResult.CopyTo(result);
        }

        #endregion SolveInto

        #region Rank

        /// <summary>Determines the numeric rank of the matrix using a specified tolerance.</summary>
        /// <inheritdoc/>
        public override int Rank(T tolerance)
        {
            Decompose();

            // tolerance is passed by reference and may be replaced, using BaseMatrix and the
            // stored norm, before the count below.
            Decomposition<T>.EG(ref tolerance, BaseMatrix, norm);
            // Counts the diagonal entries of the factored mx whose magnitude reaches the
            // tolerance; a diagonal of 5, 1e-20 and -2 with tolerance 1e-12 gives a rank of 2.
            Vector<T> diagonal = mx.GetDiagonal(0);
            int count = 0;
            for (int i = 0; i < diagonal.Length; i++)
            {
                if (Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(diagonal[i]), tolerance))
                {
                    count++;
                }
            }

            return count;
        }

        #endregion Rank

        #region GetInverse

        /// <summary>Calculates the inverse of the decomposed matrix.</summary>
        /// <inheritdoc/>
        public override Matrix<T> GetInverse(bool overwrite)
        {
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
            {
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquare"));
            }

            // The true argument leaves the factors in mx, so they can be read directly below.
            bool decomposed = DecomposeCore(true);
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            DenseMatrix<T> result;
            // With overwrite, mx is inverted in place, and its factored contents are replaced by
            // the inverse; the copy made in the other branch keeps the factors intact.
            if (overwrite)
            {
                result = mx;
            }
            else
            {
                result = mx.ToDenseMatrix();
            }

            int info;
            CoreImplementations<T>.Decompositions.LUInvert(result.RowCount, result.Storage, (Array1D<int>)pv.O, out info);

            return result;
        }

        #endregion GetInverse

        #region EstimateConditionNumber

        /// <summary>Estimates the condition number of the decomposed matrix.</summary>
        /// <inheritdoc/>
        public override T EstimateConditionNumber()
        {
            // The storage is taken from mx either inside DecomposeCore or here, and it is returned
            // once at the end.
            bool decomposed = DecomposeCore(false);
            if (!decomposed)
            {
                factorStorage = mx.EG();
            }
            int info;
            T rcond;
            CoreImplementations<T>.Decompositions.LUEstimateCondition(
                MatrixNorm.OneNorm, mx.RowCount, factorStorage, norm, out rcond, out info);
            mx.EG(factorStorage);
            // The core routine yields the reciprocal condition number, so an rcond of 1e-3 gives
            // an estimate of 1000.
            return Operations<T>.Reciprocal(rcond);
        }

        #endregion EstimateConditionNumber

        #endregion Code
    }
}
