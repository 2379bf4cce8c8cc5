#region Using directives

using System;
using Extreme;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Complex;

#endregion

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Represents the QR decomposition of a general complex matrix.
    /// </summary>
    /// <remarks>
    /// <para>QR decomposition of a complex matrix finds the unitary matrix <b>Q</b>
    /// and the right triangular matrix <b>R</b> such that <b>QR</b> equals the original
    /// matrix.</para>
    /// <para>The QR decomposition plays an important role in many statistical, engineering
    /// and scientific applications including the computation of eigenvalues, the
    /// numerical solution of least squares problems, and the determination of an
    /// orthonormal basis for a range space.</para>
    /// </remarks>
    public sealed class ComplexQRDecomposition : ComplexDecomposition, IComplexLeastSquaresSolver
    {
        /// <summary>
        /// Packed factorization: R occupies the upper triangle and the Householder vectors that
        /// define Q sit below the diagonal.
        /// </summary>
        private ComplexGeneralMatrix qr;
        /// <summary>
        /// Householder scalar factors, one per reflector; length is min(rows, columns).
        /// </summary>
        private ComplexGeneralVector tau;
        /// <summary>
        /// Cached explicit Q, built on first request to OrthogonalFactor and reused afterwards.
        /// </summary>
        private ComplexGeneralMatrix Q;

        /// <summary>
        /// Threshold on the smallest diagonal modulus of R below which the matrix is flagged
        /// singular.
        /// </summary>
        private double tolerance = 2.2250738585072014e-16;

        public ComplexQRDecomposition(ComplexMatrix matrix)
            : base(matrix)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }

            // Tolerance grows with the row count; for 100 rows it is 100 * 2.2250738585072014e-16,
            // about 2.2e-14.
            this.tolerance = matrix.rowCount * 2.2250738585072014e-16;
        }

        public ComplexQRDecomposition(ComplexGeneralMatrix matrix, bool overwrite)
            : base(matrix, overwrite)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }

            this.tolerance = matrix.rowCount * 2.2250738585072014e-16;
        }

        #region Overridden methods

        public override void Decompose()
        {
            // The factorization is computed at most once; every public member calls Decompose
            // first, so repeated calls must be cheap.
            if (Done)
            {
                return;
            }

            // Convert the matrix to a complex general matrix
            if (qr == null)
            {
                // Only an overwritable general matrix is factored in place; any other input is
                // copied so the caller's matrix is left untouched.
                if (BaseMatrix is ComplexGeneralMatrix && Overwrite)
                {
                    qr = (ComplexGeneralMatrix)BaseMatrix;
                }
                else
                {
                    qr = BaseMatrix.ToGeneralMatrix();
                }
            }

            // The data block is built before the LAPACK call and restored after it, so qr reflects
            // the storage the kernel actually wrote.
            LapackInterface.Complex.ComplexKernel.DoubleComplexDataBlock qrBlock
                = new LapackInterface.Complex.ComplexKernel.DoubleComplexDataBlock(qr);

            // Preallocate result
            this.tau = new ComplexGeneralVector(Math.Min(qr.rowCount, qr.columnCount));

            int info = 0;
            // On return the upper triangle holds R, and the reflectors are split between the lower
            // part of qr and tau.
            LapackInterface.Complex.ComplexKernel.Lapack.Zgeqrf(
                qr.rowCount, qr.columnCount, qr.data, qr.offset, qr.stride,
                tau.data, tau.offset,
                out info);

            qrBlock.Restore(qr);

            // A diagonal entry of R at or below tolerance makes R singular, and so the original
            // matrix too.
            if (qr.GetDiagonal(0).AbsoluteMin() <= tolerance)
            {
                SetSingularFlag();
            }

            Done = true;
        }
        #endregion

        /// <summary>
        /// Multiply the this Q unitary matrix by a vector.
        /// </summary>
        /// <param name="vector">The vector to multiply.</param>
        /// <returns>The result of the multiplication.</returns>
        public ComplexGeneralVector ApplyQ(ComplexGeneralVector vector)
        {
            return this.ApplyQ(TransposeOperation.None, vector);
        }

        /// <overloads>
        /// Multiply the this Q unitary matrix by a vector or matrix.
        /// </overloads>
        /// <summary>
        /// Multiply the this Q unitary matrix by a vector.
        /// </summary>
        /// <param name="operation">The kind of transposition to apply to the vector.</param>
        /// <param name="vector">The vector to which to apply this Q matrix.</param>
        /// <returns>The result of the multiplication.</returns>
        public ComplexGeneralVector ApplyQ(TransposeOperation operation,
            ComplexGeneralVector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }

            // Q is square with as many rows as the original matrix, so the vector must have that
            // length.
            if (vector.length != BaseMatrix.rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "vector", DimensionType.Row);
            }

            // Q is only applied as itself or as its conjugate transpose; plain transpose and plain
            // conjugate are rejected.
            if (operation == TransposeOperation.Transpose ||
                operation == TransposeOperation.Conjugate)
            {
                ThrowException.ArgumentOutOfRange("operation");
            }

            // The factorization must exist before qr and tau are read.
            this.Decompose();

            int info = 0;

            int elementCount;
            // The vector may have a stride or offset, so its components are gathered into a
            // contiguous array for the kernel and scattered back afterwards.
            DoubleComplex[] data
                = LapackInterface.Complex.ComplexKernel.CopyToContiguousStorage(
                     vector, out elementCount);

            LapackInterface.Complex.ComplexKernel.Lapack.Zunmqr(
                MatrixOperationSide.Left, operation,
                vector.length, 1,
                Math.Min(qr.columnCount, qr.rowCount),
                qr.data, qr.offset, qr.stride,
                tau.data, tau.offset,
                data, 0, data.Length, out info);

            // The result is written back into the argument, so the caller's vector is modified and
            // then returned.
            LapackInterface.Complex.ComplexKernel.CopyFromContiguousStorage(data, vector);

            return vector;
        }

        /// <summary>
        /// Multiply the this Q unitary matrix by another matrix.
        /// </summary>
        /// <param name="matrix">The matrix to which to apply this
        /// QR decomposition.</param>
        /// <returns>The result of the multiplication.</returns>
        public ComplexGeneralMatrix ApplyQ(ComplexGeneralMatrix matrix)
        {
            return this.ApplyQ(
                MatrixOperationSide.Left, TransposeOperation.None,
                matrix);
        }

        /// <summary>
        /// Multiply the this Q unitary matrix by another matrix.
        /// </summary>
        /// <param name="side">A value indicating whether this Q matrix will appear
        /// on the left or right in the multiplication.</param>
        /// <param name="operation">The kind of transposition to apply to the matrix
        /// being multiplied.</param>
        /// <param name="matrix">The matrix to which to apply this Q matrix.</param>
        /// <returns>The result of the multiplication.</returns>
        public ComplexGeneralMatrix ApplyQ(MatrixOperationSide side,
            TransposeOperation operation, ComplexGeneralMatrix matrix)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }

            if (operation == TransposeOperation.Transpose ||
                operation == TransposeOperation.Conjugate)
            {
                ThrowException.ArgumentOutOfRange("operation");
            }

            // On the left, Q multiplies the rows of the matrix; on the right, its columns.
            if (side == MatrixOperationSide.Left)
            {
                // The row count of the provided matrix must equal the row count of the
                // original matrix
                if (matrix.rowCount != BaseMatrix.rowCount)
                {
                    throw Matrix.RowMismatchException("matrix");
                }
            }
            else
            {
                // The row count of the provided matrix must equal the column count of
                // Q, which is the row count of the original matrix.
                if (matrix.columnCount != BaseMatrix.rowCount)
                {
                    throw new DimensionMismatchException(
                        DimensionType.Column, "matrix",
                        DimensionType.Row);
                }
            }

            this.Decompose();

            int info = 0;

            // The product is computed in place, so the argument is overwritten and returned.
            LapackInterface.Complex.ComplexKernel.Lapack.Zunmqr(
                side, operation,
                matrix.rowCount, matrix.columnCount,
                Math.Min(qr.columnCount, qr.rowCount),
                qr.data, qr.offset, qr.stride,
                tau.data, tau.offset,
                matrix.data, matrix.offset, matrix.stride,
                out info);

            return matrix;
        }

        /// <summary>
        /// Multiply this unitary matrix by another matrix.
        /// </summary>
        /// <param name="operation">The kind of transposition to apply to this
        /// unitary matrix.</param>
        /// <param name="matrix">The matrix to which to apply this unitary matrix.</param>
        /// <returns>The result of the multiplication.</returns>
        public ComplexGeneralMatrix ApplyQ(TransposeOperation operation, ComplexGeneralMatrix matrix)
        {
            return ApplyQ(MatrixOperationSide.Left, operation, matrix);
        }

        /// <summary>
        /// Return the upper triangular factor of the QR decomposition.
        /// </summary>
        public ComplexTriangularMatrix UpperTriangularFactor
        {
            get
            {
                this.Decompose();
                return ComplexTriangularMatrix.ExtractUpperTriangle(qr);
            }
        }

        /// <summary>
        /// For a tall matrix, only the leading square columnCount by columnCount block of R is
        /// returned; rows below it are zero.
        /// </summary>
        public ComplexTriangularMatrix TrimmedUpperTriangularFactor
        {
            get
            {
                this.Decompose();
                if (qr.rowCount >= qr.columnCount)
                {
                    return ComplexTriangularMatrix.ExtractUpperTriangle(
                        qr, qr.columnCount, qr.columnCount,
                        MatrixDiagonalMode.NonUnitDiagonal);
                }
                else
                {
                    return ComplexTriangularMatrix.ExtractUpperTriangle(qr);
                }
            }
        }

        /// <summary>
        /// Returns the orthogonal factor of the QR decomposition.
        /// </summary>
        public ComplexGeneralMatrix OrthogonalFactor
        {
            get
            {
                this.Decompose();
                // Q is formed by applying the reflectors to an identity of size rowCount, so it is
                // square even when the original matrix is tall.
                if (null == Q)
                {
                    Q = ComplexGeneralMatrix.GetIdentity(qr.rowCount);
                    ApplyQ(Q);
                }

                return Q;
            }
        }

        public override ComplexGeneralVector Solve(ComplexGeneralVector rightHandSide,
            bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }

            // An exact solve needs a square matrix; non-square systems go through
            // LeastSquaresSolve.
            if (BaseMatrix.rowCount != BaseMatrix.columnCount)
            {
                throw Matrix.NotSquareException();
            }

            if (BaseMatrix.rowCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "rightHandSide",
                    DimensionType.Row);
            }

            this.Decompose();

            ComplexGeneralVector result = rightHandSide;
            if (!overwrite)
            {
                result = (ComplexGeneralVector)rightHandSide.Clone();
            }

            // Since A = QR, applying Q^H first and then back-substituting with R gives the
            // solution of Ax = b.
            ApplyQ(TransposeOperation.ConjugateTranspose, result);
            // The triangular solve overwrites result in place.
            UpperTriangularFactor.Solve(result, true);

            return result;
        }

        public override ComplexGeneralMatrix Solve(ComplexGeneralMatrix rightHandSide,
            bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }

            if (BaseMatrix.rowCount != BaseMatrix.columnCount)
            {
                throw Matrix.NotSquareException();
            }

            if (BaseMatrix.rowCount != rightHandSide.rowCount)
            {
                throw Matrix.RowMismatchException("rightHandSide");
            }

            this.Decompose();

            ComplexGeneralMatrix result = rightHandSide;
            if (!overwrite)
            {
                result = rightHandSide.ToGeneralMatrix();
            }

            ApplyQ(TransposeOperation.ConjugateTranspose, result);
            UpperTriangularFactor.Solve(result, true);

            return result;
        }

        public override DoubleComplex GetDeterminant()
        {
            if (BaseMatrix.rowCount != BaseMatrix.columnCount)
            {
                throw Matrix.NotSquareException();
            }

            this.Decompose();
            // The determinant is built from the diagonal of R.
            ComplexGeneralVector diagonal
                = (ComplexGeneralVector)qr.GetDiagonal(0);

            DoubleComplex result = DoubleComplex.One;

            for (int i = 0; i < diagonal.Length; i++)
            {
                result *= diagonal[i];
            }

            // Each Householder reflector contributes a factor of -1 to det(Q), so the sign depends
            // on the column count. Non-unit complex reflector determinants are not accounted for
            // here.
            if (((qr.columnCount) & 0x1) == 0)
            {
                return -result;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// The identity is overwritten by the solve, so no extra copy is made.
        /// </summary>
        public override ComplexMatrix GetInverse()
        {
            if (BaseMatrix.rowCount != BaseMatrix.columnCount)
            {
                throw Matrix.NotSquareException();
            }

            this.Decompose();
            ComplexGeneralMatrix inverse
                = ComplexGeneralMatrix.GetIdentity(qr.rowCount);

            return Solve(inverse, true);
        }

        /// <summary>
        /// Q is unitary, so the condition estimate comes from R alone.
        /// </summary>
        public override double EstimateConditionNumber()
        {
            ComplexTriangularMatrix rTriangle = UpperTriangularFactor;

            return rTriangle.EstimateConditionNumber();
        }

        public override int Rank(double tolerance)
        {
            this.Decompose();

            // A negative tolerance asks for the default: machine epsilon times the larger
            // dimension times the one-norm of R.
            if (tolerance < 0)
            {
                tolerance = 2.2250738585072014e-16 * Math.Max(
                    BaseMatrix.rowCount, BaseMatrix.columnCount)
                    * this.UpperTriangularFactor.OneNorm();
            }

            ComplexVector diag = qr.GetDiagonal(0);
            int rank = 0;
            for (int i = 0; i < diag.Length; i++)
            {
                // Each diagonal entry of R whose modulus exceeds the tolerance counts as one
                // independent column.
                if (diag[i].Modulus > tolerance)
                {
                    rank++;
                }
            }

            return rank;
        }

        #region IComplexLeastSquaresSolver Members

        /// <summary>
        /// Returns the solution of a possibly over-determined linear least squares
        /// problem using the QR decomposition.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector.</param>
        /// <returns>The solution vector.</returns>
        public ComplexGeneralVector LeastSquaresSolve(ComplexVector rightHandSide)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }

            if (BaseMatrix.rowCount != rightHandSide.Length)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "rightHandSide",
                    DimensionType.Row);
            }

            // The general-vector conversion already gives a fresh vector, so it can be overwritten
            // safely.
            return LeastSquaresSolve(rightHandSide.ToGeneralVector(), true);
        }

        /// <overloads>
        /// Returns the solution of a possibly over-determined linear least squares
        /// problem using the QR decomposition.
        /// </overloads>
        /// <summary>
        /// Returns the solution of a possibly over-determined linear least squares
        /// problem using the QR decomposition.
        /// </summary>
        /// <param name="rightHandSide">The right hand side vector.</param>
        /// <param name="overwrite">A value indicating whether the solution
        /// is returned in the provided vector.</param>
        /// <returns>The solution vector.</returns>
        public ComplexGeneralVector LeastSquaresSolve(ComplexGeneralVector rightHandSide,
            bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }

            if (rightHandSide.Length != BaseMatrix.rowCount)
            {
                throw new DimensionMismatchException(
                    DimensionType.Length, "rightHandSide",
                    DimensionType.Row);
            }

            this.Decompose();

            ComplexGeneralVector solution = rightHandSide;
            if (!overwrite)
            {
                solution = (ComplexGeneralVector)rightHandSide.Clone();
            }

            // Only the first columnCount entries of Q^H b feed the triangular solve; the rest hold
            // the residual components.
            this.ApplyQ(TransposeOperation.ConjugateTranspose, solution);
            // The subvector runs from index 0 to columnCount - 1 inclusive. The solution is in
            // those entries, and the entries beyond them are left as computed.
            this.TrimmedUpperTriangularFactor.Solve(
                solution.GetSubvector(0, qr.columnCount - 1));

            return solution;
        }
        #endregion
    }
}
