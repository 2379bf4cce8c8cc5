using System;
using System.Collections.ObjectModel;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Holds the orthogonal and upper triangular factors. Unlike QR there is no permutation step
    /// anywhere.
    /// </summary>
    public class RQDecomposition<T> : Decomposition<T>
    {
        Matrix<T> orthogonalFactor, thinOrthogonalFactor, upperTriangularFactor, trimmedUpperTriangularFactor;
        ReadOnlyCollection<Matrix<T>> factors;

        protected RQDecomposition(Matrix<T> matrix, bool overwrite)
            : base(matrix, overwrite)
        {
            Check.NotNull(matrix, "matrix");
        }

        /// <summary>
        /// Builds an already finished decomposition from external factors. The Done flag stops
        /// Decompose from recomputing them.
        /// </summary>
        internal static RQDecomposition<T> Create(Matrix<T> source, bool overwrite, Matrix<T> q, Matrix<T> r)
        {
            var qr = new RQDecomposition<T>(source, overwrite);
            qr.OrthogonalFactor = q;
            qr.UpperTriangularFactor = r;
            // When r is taller than it is wide, only its leading square block is used. For
            // example, a 4x3 r gives a 3x3 block.
            if (r.RowCount > r.ColumnCount)
                qr.TrimmedUpperTriangularFactor = r.GetSubmatrix(0, r.ColumnCount - 1, 0, r.ColumnCount - 1);
            else
                qr.TrimmedUpperTriangularFactor = r;

            qr.Done = true;
            return qr;
        }


        /// <remarks>This is equivalent to the result of the Multiply method of the
        /// <see cref="OrthogonalFactor"/> property. Use the getter of the
        /// <see cref="OrthogonalFactor"/> property with either the
        /// <c>Multiply</c> or <c>Solve</c> methods instead.</remarks>
        [Obsolete("Use the Multiply method of the OrthogonalFactor property instead.")]
        public DenseVector<T> ApplyQ(DenseVector<T> vector)
        {
            return ApplyQ(TransposeOperation.None, vector);
        }


        /// <remarks>This is equivalent to the result of the Multiply method of the
        /// <see cref="OrthogonalFactor"/> property. Use the getter of the
        /// <see cref="OrthogonalFactor"/> property with either the
        /// <c>Multiply</c> or <c>Solve</c> methods instead.</remarks>
        [Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
        public DenseMatrix<T> ApplyQ(DenseMatrix<T> matrix)
        {
            return ApplyQ(MatrixOperationSide.Left, TransposeOperation.None, matrix);
        }

        /// <remarks>This is equivalent to the result of the Multiply or Solve methods of the
        /// <see cref="OrthogonalFactor"/> property. Use the getter of the
        /// <see cref="OrthogonalFactor"/> property with either the
        /// <c>Multiply</c> or <c>Solve</c> methods instead.</remarks>
        [Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
        public DenseVector<T> ApplyQ(TransposeOperation operation, DenseVector<T> vector)
        {
            Check.NotNull(vector, "vector");

            // The vector is transformed in place, so it must be at least as long as the smaller
            // dimension of the base matrix.
            if (vector.Length < Math.Min(BaseMatrix.ColumnCount, BaseMatrix.RowCount))
                throw Vector.DimensionMismatch("vector");

            Decompose();
            // Q is orthogonal, so solving with its conjugate transpose applies Q. XOR flips the
            // requested transpose.
            return
                orthogonalFactor.SolveInto(
                    operation ^ TransposeOperation.ConjugateTranspose,
                    vector,
                    vector).AsDenseVector();
        }

        /// <remarks>This is equivalent to the result of the Multiply or Solve methods of the
        /// <see cref="OrthogonalFactor"/> property. Use the getter of the
        /// <see cref="OrthogonalFactor"/> property with either the
        /// <c>Multiply</c> or <c>Solve</c> methods instead.</remarks>
        [Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
        public virtual DenseMatrix<T> ApplyQ(MatrixOperationSide side, TransposeOperation operation, DenseMatrix<T> matrix)
        {
            Check.NotNull(matrix, "matrix");

            Decompose();
            if (side == MatrixOperationSide.Left)
            {
                if (matrix.RowCount != BaseMatrix.RowCount)
                    throw Matrix.DimensionMismatch("matrix");

                return
                    orthogonalFactor.SolveInto(
                        operation ^ TransposeOperation.ConjugateTranspose,
                        matrix,
                        matrix).AsDenseMatrix();
            }
            else
            {
                if (matrix.ColumnCount != BaseMatrix.RowCount)
                    throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);

                // The conjugate transpose is transformed here and then transposed back.
                Matrix<T> transposeB = matrix.ConjugateTranspose();
                transposeB = orthogonalFactor.SolveInto(operation, transposeB, transposeB);
                return transposeB.ConjugateTranspose().AsDenseMatrix();
            }
        }

        /// <remarks>This is equivalent to the result of the Multiply or Solve methods of the
        /// <see cref="OrthogonalFactor"/> property. Use the getter of the
        /// <see cref="OrthogonalFactor"/> property with either the
        /// <c>Multiply</c> or <c>Solve</c> methods instead.</remarks>
        [Obsolete("Use the Multiply or Solve methods of the OrthogonalFactor property instead.")]
        public DenseMatrix<T> ApplyQ(TransposeOperation operation, DenseMatrix<T> matrix)
        {
            return ApplyQ(MatrixOperationSide.Left, operation, matrix);
        }

        #region Properties
        public Matrix<T> UpperTriangularFactor
        {
            get
            {
                Decompose();
                return upperTriangularFactor;
            }
            protected set
            {
                upperTriangularFactor = value;
            }
        }

        /// <summary>
        /// The trimmed upper triangular factor of this decomposition.
        /// </summary>
        /// <value>The trimmed upper triangular factor of this
        /// decomposition.</value>
        /// <remarks>This property returns the trimmed
        /// form of the upper triangular factor. In the case of
        /// a square matrix, the trimmed and untrimmed forms of
        /// the upper triangular factors are identical.</remarks>
        public Matrix<T> TrimmedUpperTriangularFactor
        {
            get
            {
                Decompose();
                return trimmedUpperTriangularFactor;
            }
            protected set
            {
                trimmedUpperTriangularFactor = value;
            }
        }

        public Matrix<T> OrthogonalFactor
        {
            get
            {
                Decompose();
                return orthogonalFactor;
            }
            protected set
            {
                orthogonalFactor = value;
            }
        }

        public Matrix<T> ThinOrthogonalFactor
        {
            get
            {
                Decompose();
                return thinOrthogonalFactor;
            }
            protected set
            {
                thinOrthogonalFactor = value;
            }
        }

        #endregion

        #region Solving

        public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result)
        {
            Check.ObjectDisposed(this);
            Check.NotNull(rightHandSide, "rightHandSide");

            if (BaseMatrix.RowCount != rightHandSide.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length,
                    "rightHandSide",
                    DimensionType.Row);

            Decompose();
            // Without a transpose, the Q solve runs first and then the triangular solve. The
            // transposed branch runs them in reverse order.
            if ((operation & TransposeOperation.Transpose) == 0)
            {
                result = orthogonalFactor.SolveInto(
                    operation,
                    rightHandSide,
                    result);

                result = trimmedUpperTriangularFactor.SolveInto(
                    operation,
                    result,
                    result);

                return result;
            }
            else
            {
                // The input is copied into a writable result so the in-place solves leave
                // rightHandSide unchanged.
                result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);

                trimmedUpperTriangularFactor.SolveInto(operation, result, result);

                return orthogonalFactor.SolveInto(operation, result, result);
            }
        }

        public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result)
        {
            Check.ObjectDisposed(this);
            Check.NotNull(rightHandSide, "rightHandSide");

            if (BaseMatrix.RowCount != rightHandSide.RowCount)
                throw Matrix.DimensionMismatch("rightHandSide");

            Decompose();
            if ((operation & TransposeOperation.Transpose) == 0)
            {
                result = orthogonalFactor.SolveInto(
                    operation,
                    rightHandSide,
                    result);

                result = trimmedUpperTriangularFactor.SolveInto(
                    operation,
                    result,
                    result);

                return result;
            }
            else
            {
                result = rightHandSide.CopyToOrClone(result, CloningMethod.AllElementsWritable);

                trimmedUpperTriangularFactor.SolveInto(operation, result, result);

                return orthogonalFactor.SolveInto(operation, result, result);
            }
        }

        public override Matrix<T> GetInverse(bool overwrite)
        {
            Check.ObjectDisposed(this);
            // Solves against an identity of RowCount size, so a valid inverse needs a square base
            // matrix. The overwrite argument is ignored.
            return Solve(DenseMatrix<T>.GetIdentity(BaseMatrix.RowCount), true);
        }

        #endregion

        #region Other methods
        public override T EstimateConditionNumber()
        {
            return UpperTriangularFactor.EstimateConditionNumber();
        }

        public override int Rank(T tolerance)
        {
            Decompose();
            // An empty factor has rank zero, so no tolerance or diagonal is needed.
            if (upperTriangularFactor.RowCount == 0 || upperTriangularFactor.ColumnCount == 0)
                return 0;

            // A negative tolerance selects the default, epsilon * max(rows, cols) * ||R||1.
            if (Operations<T>.LessThan(tolerance, Operations<T>.Zero))
                tolerance =
                    Operations<T>.Multiply(
                        Operations<T>.Multiply(
                            Operations<T>.Epsilon,
                            Operations<T>.FromInt32(Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount))),
                        UpperTriangularFactor.OneNorm());

            Vector<T> diag = upperTriangularFactor.GetDiagonal(0);
            int rank = 0;
            for (int i = 0; i < diag.Length; i++)
                if (Operations<T>.GreaterThanOrEqual(Operations<T>.Abs(diag[i]), tolerance))
                    rank++;

            return rank;
        }




        public override Vector<T> LeastSquaresSolveInto(Vector<T> rightHandSide, Vector<T> result)
        {
            // With no columns the solution is empty, and rightHandSide is not checked.
            if (BaseMatrix.ColumnCount == 0)
            {
                if (result == null)
                    result = Vector.Create<T>(0);

                return result;
            }

            Check.NotNull(rightHandSide, "rightHandSide");
            if (rightHandSide.Length != BaseMatrix.RowCount)
                throw new DimensionMismatchException(
                    DimensionType.Length,
                    "rightHandSide",
                    DimensionType.Row);

            Decompose();
            DenseVector<T> b;
            // The solve works in place only when result aliases rightHandSide. Otherwise it uses a
            // dense copy.
            if (rightHandSide == result)
            {
                b = rightHandSide.AsDenseVector();
            }
            else
            {
                b = rightHandSide.ToDenseVector();
            }


            orthogonalFactor.Solve(b, true);

            // Only the first ColumnCount entries after the Q solve go into the triangular solve.
            b = trimmedUpperTriangularFactor.Solve(b.GetSlice(0, BaseMatrix.ColumnCount - 1), true).AsDenseVector();

            return b.CopyTo(result);
        }
        #endregion

        #region Explicit implementation of IMatrixDecomposition
        /// <summary>
        /// Gets an array that contains the factors of this matrix decomposition.
        /// </summary>
        /// <value>An array that contains the factors of this matrix decomposition.</value>
        public override ReadOnlyCollection<Matrix<T>> Factors
        {
            get
            {
                Decompose();
                // The factor list is created lazily on first use and then cached.
                if (factors == null)
                {
                    Matrix<T>[] fs = new Matrix<T>[] { OrthogonalFactor, UpperTriangularFactor };
                    factors = new ReadOnlyCollection<Matrix<T>>(fs);
                }

                return factors;
            }
        }

        /// <summary>
        /// Calculates the determinant of the matrix for which the decomposition was calculated.
        /// </summary>
        /// <returns>The determinant of the matrix for which the decomposition was calculated.</returns>
        public override T GetDeterminant()
        {
            Decompose();
            // The determinant is the product of the determinants of both factors.
            return Operations<T>.Multiply(orthogonalFactor.GetDeterminant(), upperTriangularFactor.GetDeterminant());
        }
        #endregion

    }
}
