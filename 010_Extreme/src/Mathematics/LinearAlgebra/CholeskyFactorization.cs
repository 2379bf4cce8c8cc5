using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>Encapsulates the Cholesky decomposition of a symmetric matrix.</summary>
    internal sealed class CholeskyFactorization<T> : CholeskyDecomposition<T>
    {
        /// <summary>The norm to use as the base of the estimates for singularity and rank.</summary>
        T norm;

        /// <summary>Holds the factor matrices of the decomposition.</summary>
        ReadOnlyCollection<Matrix<T>> factors;

        #region Constructors

        /// <summary>Creates a new LLT decomposition for the specified matrix that is either
        /// overwritten or not.</summary>
        /// <param name="matrix">The matrix to decompose.</param>
        /// <param name="overwrite"><see langword="true"/> to overwrite the specified matrix;
        /// otherwise, <see langword="false"/>.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="matrix"/> is <see langword="null"/>.
        /// </exception>
        public CholeskyFactorization(SymmetricMatrix<T> matrix, bool overwrite)
            : base(matrix, overwrite)
        {
            // The base constructor runs first, so this check only guards the members of this class
            // against a null matrix.
            if (null == matrix)
            {
                throw new ArgumentNullException("matrix");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>Decomposes the stored matrix.</summary>
        /// <inheritdoc/>
        public override bool TryDecompose()
        {
            // Decomposition runs at most once; later calls reuse the stored factors and the
            // singular flag.
            if (Done)
            {
                return true;
            }

            var symMatrix = BaseMatrix as SymmetricMatrix<T>;
            // The norm is taken from the original matrix before factoring, since the condition
            // estimate and the rank tolerance are both scaled by it.
            norm = symMatrix.OneNorm();
            // A shallow copy keeps BaseMatrix unchanged as an object; when not overwriting,
            // CloneData gives the copy its own storage so the factoring leaves the caller's values
            // intact.
            symMatrix = (SymmetricMatrix<T>)symMatrix.ShallowCopy();
            if (!Overwrite)
            {
                symMatrix.CloneData();
            }

            int info;
            CoreImplementations<T>.Decompositions.CholeskyDecompose(
                symMatrix.FG.StoredTriangle, symMatrix.RowCount, symMatrix.Storage, out info);
            // A positive info means the matrix is not positive definite, so the method reports
            // failure without setting any factors or Done.
            if (info > 0)
            {
                info--;
                return false;
            }

            // The matrix is flagged singular when the diagonal element of smallest magnitude in the
            // factor is below 100 * epsilon * norm. For example, with double epsilon near 2.2e-16
            // and a norm of 10, the threshold is about 2.2e-13.
            if (symMatrix.RowCount > 0 && Operations<T>.LessThan(
                symMatrix.GetDiagonal(0).AbsoluteMin(),
                Operations<T>.Multiply(
                    Operations<T>.Multiply(Operations<T>.FromInt32(100), Operations<T>.Epsilon),
                    norm)))
            {
                SetSingular();
            }

            // Create the matrix factors
            TriangularMatrix<T> lowerFactor = symMatrix.ExtractLowerTriangle();
            LowerTriangularFactor = lowerFactor;
            // The upper factor is the transpose of the lower one, so A = L * L^T.
            UpperTriangularFactor = lowerFactor.Transpose();
            Done = true;

            return true;
        }

        /// <summary>Solves a system of linear equations AX = B, with A Hermitian and positive definite.</summary>
        /// <inheritdoc/>
        public override Vector<T> SolveInto(
            TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            CC.O(rightHandSide, "rightHandSide");

            if (BaseMatrix.ColumnCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "rightHandSide", DimensionType.Column);
            }

            // Decompose is called here instead of TryDecompose, so the decomposition runs before
            // the singularity check.
            Decompose();

            if (IsSingular())
            {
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
            // The right-hand side is copied into the result, which the solver then overwrites in
            // place with the solution.
            Vector<T> t = rightHandSide.CopyTo(dvResult);

            int info;
            TriangularMatrix<T> factor = UpperTriangularFactor as TriangularMatrix<T>;
            Extreme.Mathematics.MatrixTriangle storedTriangle = factor.StoredTriangle;
            // A row-major triangle has the same memory layout as the opposite triangle in
            // column-major order, so the triangle passed to the column-oriented solver is swapped.
            if (factor.ElementOrder == MatrixElementOrder.RowMajor)
            {
                // Reverse the meaning of the stored triangle
                storedTriangle = (storedTriangle == MatrixTriangle.Lower ?
                    MatrixTriangle.Upper : MatrixTriangle.Lower);
            }

            // The raw storage is taken out, solved into as a single column, and then written back
            // into the dense result.
            var dvra_ = dvResult.EG();
            CoreImplementations<T>.Decompositions
                .CholeskySolve(storedTriangle, factor.RowCount, 1, factor.Storage,
                dvra_.AsArray2DFrom(0, dvResult.Length), out info);
            dvResult.EG(dvra_);

            return dvResult.CopyTo(result);
        }

        /// <summary>Solves a system of linear equations AX = B, with A Hermitian and positive definite.</summary>
        /// <inheritdoc/>
        public override Matrix<T> SolveInto(
            TransposeOperation operation,
            Matrix<T> rightHandSide, Matrix<T> result)
        {
            CC.O(rightHandSide, "rightHandSide");

            if (BaseMatrix.ColumnCount != rightHandSide.RowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Row, "rightHandSide", DimensionType.Column);
            }

            Decompose();

            if (IsSingular())
            {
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
            // The right-hand side is copied into the result, whose columns are then overwritten
            // with the solutions.
            Matrix<T> t = rightHandSide.CopyTo(dmResult);

            int info;
            TriangularMatrix<T> factor = UpperTriangularFactor as TriangularMatrix<T>;
            MatrixTriangle storedTriangle = factor.StoredTriangle;
            if (factor.ElementOrder == MatrixElementOrder.RowMajor)
            {
                // Reverse the meaning of the stored triangle
                storedTriangle = (storedTriangle == MatrixTriangle.Lower ?
                    MatrixTriangle.Upper : MatrixTriangle.Lower);
            }

            var amdResult = dmResult.EG();
            CoreImplementations<T>.Decompositions
                .CholeskySolve(storedTriangle, factor.RowCount, result.ColumnCount, factor.Storage,
                amdResult, out info);
            dmResult.EG(amdResult);

            return dmResult.CopyTo(result);
        }

        /// <summary>Calculates the inverse of the decomposed matrix.</summary>
        /// <inheritdoc/>
        public override Matrix<T> GetInverse(bool overwrite)
        {
            Decompose();

            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            var factor = LowerTriangularFactor as TriangularMatrix<T>;
            // Without overwrite, the inverse is built in a clone so the stored lower factor stays
            // usable for later solves.
            if (!overwrite)
            {
                factor = (TriangularMatrix<T>)factor.Clone();
            }

            int info;
            // must use the opposite of the stored storage order
            CoreImplementations<T>.Decompositions.CholeskyInvert(
                factor.ElementOrder == MatrixElementOrder.ColumnMajor ?
                Extreme.Mathematics.MatrixTriangle.Lower : MatrixTriangle.Upper,
                factor.RowCount, factor.Storage, out info);

            // The inverse is symmetric, so only the triangle the routine filled is wrapped as a
            // symmetric matrix.
            return Matrix.CreateSymmetric<T>(
                factor.RowCount, factor.Storage, factor.FG.StoredTriangle,
                MatrixElementOrder.ColumnMajor, ArrayMutability.MutableValues);
        }

        /// <summary>Estimates the condition number of the decomposed matrix.</summary>
        /// <inheritdoc/>
        public override T EstimateConditionNumber()
        {
            Decompose();

            int info;
            T rcond;
            var matrix = LowerTriangularFactor as TriangularMatrix<T>;
            CoreImplementations<T>.Decompositions.CholeskyEstimateCondition(
                matrix.ElementOrder == MatrixElementOrder.ColumnMajor ?
                MatrixTriangle.Lower : MatrixTriangle.Upper, matrix.RowCount, matrix.Storage,
                norm, out rcond, out info);
            // The routine yields the reciprocal condition number, which is inverted here.
            return Operations<T>.Reciprocal(rcond);
        }

        /// <summary>Obtains the effective numerical rank of the decomposed matrix.</summary>
        /// <inheritdoc/>
        public override int Rank(T tolerance)
        {
            Decompose();

            // A negative tolerance selects the default eps * max(rows, cols) * norm. For example,
            // a 3x3 matrix with norm 2 gives 6 * eps.
            if (Operations<T>.Sign(tolerance) < 0)
            {
                tolerance = Operations<T>.Multiply(Operations<T>.Multiply(
                    Operations<T>.Epsilon,
                    Operations<T>.FromInt32(Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount))),
                    norm);
            }

            // Each diagonal entry of L whose magnitude is at least the tolerance adds one to the
            // rank.
            Vector<T> diagonal = LowerTriangularFactor.GetDiagonal(0);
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

        #endregion

        #region Public Properties

        /// <summary>Contains the factor matrices of the decomposition.</summary>
        /// <inheritdoc/>
        public override ReadOnlyCollection<Matrix<T>> Factors
        {
            get
            {
                Decompose();
                // The factor list is built once and cached; the second entry is a fresh transpose
                // of the lower factor.
                if (null == factors)
                {
                    var matrices =
                        new Matrix<T>[] { LowerTriangularFactor, LowerTriangularFactor.Transpose() };
                    factors = new ReadOnlyCollection<Matrix<T>>(matrices);
                }

                return factors;
            }
        }

        #endregion
    }
}
