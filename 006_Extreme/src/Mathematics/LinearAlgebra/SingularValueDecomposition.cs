/*
 * Computes the singular value decomposition of a matrix and uses it for condition estimates,
 * determinants, inverses, rank, least squares, linear solves and pseudo-inverses. Derived classes
 * store the singular values and the singular vectors U and V through the protected setters. Each
 * public operation first sets requestedFactors to the flags it needs, calls Decompose, and then
 * combines singularValues, U and V. The flags can change only until the decomposition is done. The
 * diagonal matrix and the Factors list are built lazily from the stored results and then cached.
 */
using System;
using System.Collections.ObjectModel;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents the algorithm and results of a Singular Value Decomposition.
    /// </summary>
    public abstract class SingularValueDecomposition<T> : Decomposition<T>
    {
        /// <summary>
        /// Read with index 0 treated as the largest value and the last index as the smallest, as
        /// EstimateConditionNumber and the default tolerance in Rank assume.
        /// </summary>
        Vector<T> singularValues;
        /// <summary>
        /// Cached diagonal form of singularValues, built on first access by SingularValueMatrix and
        /// reset to null whenever SingularValues is assigned.
        /// </summary>
        DiagonalMatrix<T> sigma;
        /// <summary>
        /// Column i of U and column i of V pair with singularValues[i] in every formula below.
        /// </summary>
        Matrix<T> U;
        Matrix<T> V;
        /// <summary>
        /// Flags telling the decomposition which singular vectors to produce; several methods
        /// overwrite them before calling Decompose.
        /// </summary>
        SingularValueDecompositionFactors requestedFactors =
            SingularValueDecompositionFactors.All;

        /// <summary>
        /// Cached result of Factors, built once the first time it is read.
        /// </summary>
        ReadOnlyCollection<Matrix<T>> factors;

        #region Constructors

        /// <summary>
        /// The overwrite flag is passed straight to the base class together with the matrix.
        /// </summary>
        protected SingularValueDecomposition(Matrix<T> matrix,
            SingularValueDecompositionFactors requestedFactors, bool overwrite)
            : base(matrix, overwrite)
        {
            this.requestedFactors = requestedFactors;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Divides the first singular value by the last; for singular values 10 and 0.1 the
        /// estimate is 100.
        /// </summary>
        public override T EstimateConditionNumber()
        {
            Decompose();
            return Operations<T>.Divide(singularValues[0], singularValues[singularValues.Length - 1]);
        }

        /// <summary>
        /// Computes the determinant of the decomposed matrix.
        /// </summary>
        /// <returns>
        /// The determinant of the decomposed matrix.
        /// </returns>
        /// <exception cref="InvalidOperationException">The decomposed matrix is not square.</exception>
        public override T GetDeterminant()
        {
            // Only square matrices have a determinant, so this check runs before any decomposition
            // work.
            Verify.Square(this);
            // The sign or phase comes from the singular vectors, so they are requested before
            // decomposing.
            requestedFactors = SingularValueDecompositionFactors.Thin;
            Decompose();
            // The determinant is det U times the conjugate of det V times the product of the
            // singular values.
            T d = Operations<T>.Multiply(U.GetDeterminant(), Operations<T>.Conjugate(V.GetDeterminant()));
            for (int i = 0; i < singularValues.Length; i++)
            {
                d = Operations<T>.Multiply(d, (singularValues.GetValue(i)));
            }
            return d;
        }

        /// <summary>
        /// Computes the inverse of the decomposed matrix.
        /// </summary>
        /// <param name="overwrite"><c>true</c> to allow the inverse to overwrite the
        /// original matrix.</param>
        /// <returns>A <see cref="Matrix"/> containing the inverse of the matrix.</returns>
        /// <exception cref="InvalidOperationException">The decomposed matrix is not square.</exception>
        /// <exception cref="MatrixSingularException">The decomposed matrix is singular.</exception>
        public override Matrix<T> GetInverse(bool overwrite)
        {
            // Inversion is defined only for square matrices, so this is checked first.
            Verify.Square(this);

            // The inverse uses only columns 0 to n-1 of U and V, so thin factors are enough.
            requestedFactors = SingularValueDecompositionFactors.Thin;
            Decompose();
            // The checks run before any reciprocal of a singular value is taken, so no zero value
            // is inverted.
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }
            // Calculate the inverse via this formula:
            // A(inv) = V(`sigma`(inv))U(transposed conjugate)
            var result = Matrix.Create<T>(BaseMatrix.ColumnCount, BaseMatrix.RowCount);
            // Each step adds (1/sigma_i) v_i u_i^H, starting from the last index; for sigma = (4,
            // 2) it adds (1/2) v_1 u_1^H and then (1/4) v_0 u_0^H.
            for (int i = result.RowCount - 1; i >= 0; i--)
            {
                result = result.AddConjugateOuterProductInPlace(
                    Operations<T>.Reciprocal(singularValues[i]), V.GetColumn(i), U.GetColumn(i));
            }
            return result;
        }

        /// <summary>
        /// A negative tolerance selects the default eps * max(rows, columns) * sigma_0; for a 3×5
        /// matrix with sigma_0 = 10 this is 50 eps.
        /// </summary>
        public override int Rank(T tolerance)
        {
            Decompose();
            if (Operations<T>.Sign(tolerance) < 0)
            {
                tolerance = Operations<T>.Multiply(Operations<T>.Multiply(Operations<T>.Epsilon,
                    Operations<T>.FromInt32(Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount))),
                    singularValues.GetValue(0));
            }
            // Counts leading singular values that are at least the tolerance and stops at the
            // first smaller one, so the values are expected in descending order.
            int r = 0;
            while ((r < singularValues.Length) && Operations<T>.GreaterThanOrEqual(singularValues.GetValue(r), tolerance))
            {
                ++r;
            }
            return r;
        }

        /// <summary>
        /// Zeroes every singular value from index rank onward; for values (5, 3, 1) and rank 2 the
        /// stored vector becomes (5, 3, 0), and later calls see the changed values.
        /// </summary>
        public void SetRank(int rank)
        {
            Verify.ValueInRange(rank, 0, Math.Min(1 + RowCount, 1 + ColumnCount), "rank");

            Decompose();
            T zero = Operations<T>.Zero;
            for (int i = rank; i < SingularValues.Length; i++)
            {
                SingularValues[i] = zero;
            }
        }

        /// <summary>
        /// Solves in the least-squares sense as x = V1 Sigma1^-1 U1^H b, where only the first r =
        /// Rank() singular triples are kept.
        /// </summary>
        public override Vector<T> LeastSquaresSolveInto(Vector<T> rightHandSide, Vector<T> result)
        {
            Verify.NotNull(rightHandSide, "rightHandSide");
            if (BaseMatrix.RowCount != rightHandSide.Length)
            {
                throw ExceptionFactory.DimensionMismatch("rightHandSide");
            }
            if (result != null)
            {
                if (BaseMatrix.ColumnCount != result.Length)
                {
                    throw ExceptionFactory.ResultDimensionMismatch("result");
                }
            }
            else
            {
                result = Vector.Create<T>(BaseMatrix.ColumnCount);
                // The new result takes the column index of the matrix, so its entries line up with
                // the unknowns.
                result.Index = BaseMatrix.ColumnIndex;
            }

            // Both sets of singular vectors are needed for the product below.
            requestedFactors = SingularValueDecompositionFactors.LeftSingularVectors
                | SingularValueDecompositionFactors.RightSingularVectors;
            Decompose();
            int r = Rank();
            // Takes all rows and columns 0 to r-1, because GetSubmatrix and GetSlice take
            // inclusive end indices.
            var u1 = LeftSingularVectors.GetSubmatrix(0, U.RowCount - 1, 0, r - 1);
            var v1 = RightSingularVectors.GetSubmatrix(0, V.RowCount - 1, 0, r - 1);
            var s1 = SingularValues.GetSlice(0, r - 1);

            // tmp has length r; dividing entry i by sigma_i and multiplying by V1 gives the
            // minimum-norm solution.
            var tmp = Matrix.Multiply<T>(u1, TransposeOperation.ConjugateTranspose, rightHandSide);
            tmp = tmp.ElementwiseDivideInPlace(s1);
            return Matrix.MultiplyInto<T>(v1, TransposeOperation.None, tmp, result);
        }

        /// <summary>
        /// Same approach as the vector overload, applied to every column of the right-hand side at
        /// once.
        /// </summary>
        public override Matrix<T> LeastSquaresSolveInto(Matrix<T> rightHandSide, Matrix<T> result)
        {
            Verify.NotNull(rightHandSide, "rightHandSide");
            if (BaseMatrix.RowCount != rightHandSide.RowCount)
            {
                throw ExceptionFactory.DimensionMismatch("rightHandSide");
            }
            if (result != null)
            {
                if (BaseMatrix.ColumnCount != result.RowCount)
                {
                    throw ExceptionFactory.ResultDimensionMismatch("result");
                }
                if (rightHandSide.ColumnCount != result.ColumnCount)
                {
                    throw ExceptionFactory.ResultDimensionMismatch("rightHandSide", "length");
                }
            }
            else
            {
                result = Matrix.Create<T>(BaseMatrix.ColumnCount, rightHandSide.ColumnCount);
                // The rows of the result follow the unknowns and its columns follow the right-hand
                // side.
                result.RowIndex = BaseMatrix.ColumnIndex;
                result.ColumnIndex = rightHandSide.ColumnIndex;
            }

            requestedFactors = SingularValueDecompositionFactors.LeftSingularVectors
                | SingularValueDecompositionFactors.RightSingularVectors;
            Decompose();
            int r = Rank();
            var u1 = LeftSingularVectors;
            u1 = u1.GetSubmatrix(0, u1.RowCount - 1, 0, r - 1);
            var v1 = RightSingularVectors;
            v1 = v1.GetSubmatrix(0, v1.RowCount - 1, 0, r - 1);
            var s1 = SingularValues.GetSlice(0, r - 1);

            var tmp = Matrix.Multiply<T>(u1, TransposeOperation.ConjugateTranspose, rightHandSide, TransposeOperation.None);
            // Divides row i of U1^H B by sigma_i.
            tmp = tmp.UnscaleRowsInPlace(s1);
            return Matrix.MultiplyInto<T>(v1, TransposeOperation.None, tmp, result);
        }

        /// <summary>
        /// Uses A^-1 = V Sigma^-1 U^H; with TransposeOperation.None the result is U^H B, then each
        /// row i is divided by sigma_i, then the result is multiplied by V.
        /// </summary>
        public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
        {
            Verify.Square(this);
            Verify.NotNull(rightHandSide, "rightHandSide");
            if (BaseMatrix.RowCount != rightHandSide.RowCount)
            {
                throw ExceptionFactory.DimensionMismatch("rightHandSide");
            }

            // Solving needs the full U and V, so all factors are requested.
            requestedFactors = SingularValueDecompositionFactors.All;
            Decompose();
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            if ((operation & TransposeOperation.Transpose) == TransposeOperation.None)
            {
                result = LinearOperator<T>.MultiplyInto(U, operation ^ TransposeOperation.ConjugateTranspose,
                    rightHandSide, result);

                // Row i is divided by singularValues[i], which applies Sigma^-1.
                var tmp = result.UnscaleRowsInPlace(singularValues);

                return LinearOperator<T>.MultiplyInto(V, operation, result, result);
            }
            else
            {
                // For a transposed system the roles of U and V swap and V is applied first:
                // op(A)^-1 = U^(op ^ ConjugateTranspose) * Sigma^-1 * V^op.
                operation ^= TransposeOperation.ConjugateTranspose;

                result = LinearOperator<T>.MultiplyInto(V, operation ^ TransposeOperation.ConjugateTranspose,
                    rightHandSide, result);

                var tmp = result.UnscaleRowsInPlace(singularValues);

                return LinearOperator<T>.MultiplyInto(U, operation, result, result);
            }
        }

        /// <summary>
        /// Vector form of the matrix SolveInto, with the same formulas and the same singularity
        /// check.
        /// </summary>
        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            Verify.Square(this);
            Verify.NotNull(rightHandSide, "rightHandSide");
            if (BaseMatrix.RowCount != rightHandSide.Length)
            {
                // The length of the right-hand side must equal the matrix row count.
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
            }

            requestedFactors = SingularValueDecompositionFactors.All;
            Decompose();
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            if ((operation & TransposeOperation.Transpose) == TransposeOperation.None)
            {
                result = LinearOperator<T>.MultiplyInto(U, operation ^ TransposeOperation.ConjugateTranspose,
                    rightHandSide, result);

                // Entry i is divided by singularValues[i], which applies Sigma^-1.
                var tmp = result.ElementwiseDivideInPlace(singularValues);

                return LinearOperator<T>.MultiplyInto(V, operation, result, result);
            }
            else
            {
                // op(A)^-1 = U^(op ^ ConjugateTranspose) * Sigma^-1 * V^op, so V takes op itself.
                operation ^= TransposeOperation.ConjugateTranspose;

                result = LinearOperator<T>.MultiplyInto(V, operation ^ TransposeOperation.ConjugateTranspose,
                    rightHandSide, result);

                var tmp = result.ElementwiseDivideInPlace(singularValues);

                return LinearOperator<T>.MultiplyInto(U, operation, result, result);
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The default tolerance is the plain machine epsilon, not the size-scaled tolerance used
        /// by Rank.
        /// </summary>
        public DenseMatrix<T> GetPseudoInverse()
        {
            return GetPseudoInverse(Operations<T>.Epsilon);
        }

        public DenseMatrix<T> GetPseudoInverse(T tolerance)
        {
            // All and Thin both provide U and V; any other flag set is replaced by All.
            if (requestedFactors != SingularValueDecompositionFactors.All &&
                requestedFactors != SingularValueDecompositionFactors.Thin)
            {
                requestedFactors = SingularValueDecompositionFactors.All;
            }
            Decompose();

            var result = Matrix.Create<T>(BaseMatrix.ColumnCount, BaseMatrix.RowCount);
            int i = 0;
            // Only leading values at or above the tolerance contribute; for sigma = (3, 1e-20) and
            // tolerance eps, the result is (1/3) v_0 u_0^H, a columns×rows matrix.
            while ((i < singularValues.Length) && Operations<T>.GreaterThanOrEqual(singularValues[i], tolerance))
            {
                result = result.AddConjugateOuterProductInPlace(Operations<T>.Reciprocal(singularValues[i]), V.GetColumn(i), U.GetColumn(i));
                ++i;
            }
            return result;
        }

        /// <summary>
        /// The flags can be set only before the decomposition is done; afterwards the setter throws
        /// InvalidOperationException.
        /// </summary>
        public SingularValueDecompositionFactors RequestedFactors
        {
            get { return requestedFactors; }
            set
            {
                if (Done)
                {
                    throw new InvalidOperationException();
                }
                requestedFactors = value;
            }
        }

        /// <summary>
        /// The getter decomposes first; derived classes store results through the protected setter.
        /// </summary>
        public Vector<T> SingularValues
        {
            get
            {
                Decompose();
                return singularValues;
            }
            protected set
            {
                singularValues = value;
                // Clearing sigma makes SingularValueMatrix rebuild its diagonal matrix from the
                // new values.
                sigma = null;
            }
        }

        public DiagonalMatrix<T> SingularValueMatrix
        {
            get
            {
                Decompose();
                if (sigma == null)
                {
                    // The diagonal matrix has the same rows×columns shape as the original matrix,
                    // with the singular values on its diagonal.
                    sigma = Matrix.CreateDiagonal<T>(BaseMatrix.RowCount, BaseMatrix.ColumnCount, singularValues);
                }
                return sigma;
            }
        }

        /// <summary>
        /// Before decomposition, the left-vector flag is added to whatever was requested; once
        /// done, U is returned as stored.
        /// </summary>
        public Matrix<T> LeftSingularVectors
        {
            get
            {
                if (!Done)
                {
                    requestedFactors |= SingularValueDecompositionFactors.LeftSingularVectors;
                    Decompose();
                }
                return U;
            }
            protected set { U = value; }
        }

        /// <summary>
        /// Mirrors LeftSingularVectors for V.
        /// </summary>
        public Matrix<T> RightSingularVectors
        {
            get
            {
                if (!Done)
                {
                    requestedFactors |= SingularValueDecompositionFactors.RightSingularVectors;
                    Decompose();
                }
                return V;
            }
            protected set { V = value; }
        }

        /// <summary>
        /// Needs every factor; if the decomposition already ran with other flags, it throws
        /// InvalidOperationException instead of switching to All.
        /// </summary>
        public override ReadOnlyCollection<Matrix<T>> Factors
        {
            get
            {
                if (requestedFactors != SingularValueDecompositionFactors.All)
                {
                    if(Done)
                    {
                        throw new InvalidOperationException();
                    }
                    requestedFactors = SingularValueDecompositionFactors.All;
                }
                Decompose();
                if (factors == null)
                {
                    var matrices = new Matrix<T>[3];
                    matrices[0] = LeftSingularVectors;
                    matrices[1] = SingularValueMatrix;
                    // The third factor is V transposed with Transpose, not conjugate-transposed.
                    matrices[2] = RightSingularVectors.Transpose();
                    factors = new ReadOnlyCollection<Matrix<T>>(matrices);
                }
                return factors;
            }
        }

        #endregion
    }
}
