#region Using directives

using System;
using Extreme;
using Extreme.Mathematics.LinearAlgebra.LapackInterface;

#endregion

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents the LUP decompositon of a band matrix.
    /// </summary>
    public class BandLUDecomposition : Decomposition
    {
        // Internal data structure
        private BandMatrix lu;
        /// <summary>
        /// 1-based pivot rows as produced by the band LAPACK routine; entry i is the row swapped
        /// with row i.
        /// </summary>
        private int[] piv;

        // Caching
        private double oneNorm;
        /// <summary>
        /// Set by GetDeterminant only, to the parity of the row interchanges.
        /// </summary>
        private bool oddRowChanges;

        private double tolerance
            = 2.2250738585072014e-16;

        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="BandLUDecomposition"/> instance.
        /// </summary>
        /// <param name="bandMatrix">The band matrix of which to compute a decomposition.</param>
        public BandLUDecomposition(BandMatrix bandMatrix)
            : base(bandMatrix)
        {
            if (bandMatrix == null)
            {
                ThrowException.ArgumentNull("bandMatrix");
            }

            // Tolerance scales with the smaller dimension; for a 50 by 80 matrix it is 50 *
            // 2.2250738585072014e-16.
            this.tolerance = 2.2250738585072014e-16
                * System.Math.Min(bandMatrix.rowCount, bandMatrix.columnCount);
        }

        /// <summary>
        /// Initializes a new <see cref="BandLUDecomposition"/> instance.
        /// </summary>
        /// <param name="bandMatrix">The band matrix of which to compute a decomposition.</param>
        /// <param name="overwrite">A value indicating whether the decomposition
        /// is computed in the matrix provided.</param>
        public BandLUDecomposition(BandMatrix bandMatrix, bool overwrite)
            : base(bandMatrix, overwrite)
        {
            if (bandMatrix == null)
            {
                ThrowException.ArgumentNull("bandMatrix");
            }

            this.tolerance = 2.2250738585072014e-16
                * System.Math.Min(bandMatrix.rowCount, bandMatrix.columnCount);
        }

        #endregion
        #region Overrides

        /// <overloads>
        /// Computes the decomposition of the matrix given to the constructor.
        /// </overloads>
        /// <summary>
        /// Computes the decomposition of the matrix given to the constructor.
        /// </summary>
        /// <exception cref="OutOfMemoryException">Insufficient memory was available to
        /// perform the computation.</exception>
        public override void Decompose()
        {
            if (Done)
            {
                return;
            }

            // Use the matrix itself when it was allocated with room for the fill-in, or a general
            // band copy of it
            if (lu == null)
            {
                if (BaseMatrix is BandMatrix && Overwrite
                    && ((BandMatrix)BaseMatrix).offset == ((BandMatrix)BaseMatrix).lowerBandwidth)
                {
                    lu = (BandMatrix)BaseMatrix;
                }
                else
                {
                    // The copy is made with extra storage for the fill-in that partial pivoting
                    // creates above the upper band.
                    lu = ((BandMatrix)BaseMatrix).ToGeneralBandMatrix(true);
                }
            }

            // The one-norm must be taken before factorization overwrites lu; both Rank and
            // EstimateConditionNumber need the norm of the original matrix.
            this.oneNorm = lu.OneNorm();


            // Preallocate result
            this.piv = new int[System.Math.Min(lu.rowCount, lu.columnCount)];

            int info = 0;
            // A positive info marks an exactly zero pivot in U; the factorization still completes.
            Kernel.Lapack.Dgbtrf(lu.rowCount, lu.columnCount,
                lu.lowerBandwidth, lu.upperBandwidth,
                lu.data, 0, lu.stride,
                piv, out info);

            if (info > 0)
            {
                SetSingular();
            }

            Done = true;
        }

        /// <summary>
        /// Permutes the rows of a vector according the pivoting matrix P.
        /// </summary>
        /// <param name="vector">The vector to which to apply P.</param>
        /// <returns>A vector, a copy of the provided one in which the rows have been permuted.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is null.</exception>
        /// <exception cref="OutOfMemoryException">Insufficient memory was available to
        /// perform the computation.</exception>
        public Vector ApplyP(Vector vector)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }

            return ApplyP(vector, false);
        }

        /// <summary>
        /// Permutes the rows of a vector according the pivoting matrix P, with the option
        /// to overwrite the provided vector.
        /// </summary>
        /// <param name="vector">The vector to which to apply P.</param>
        /// <param name="overwrite">A value indicating whether the provided vector
        /// must be overwritten.</param>
        /// <returns>The vector, or a copy of the provided one in which the rows have
        /// been permuted.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is null.</exception>
        /// <exception cref="OutOfMemoryException">Insufficient memory was available to
        /// perform the computation.</exception>
        public Vector ApplyP(Vector vector, bool overwrite)
        {
            if (vector == null)
            {
                ThrowException.ArgumentNull("vector");
            }

            this.Decompose();

            if (!overwrite)
            {
                vector = vector.ToGeneralVector();
            }

            // The interchanges are applied in order from the first row to the last, matching how
            // they were recorded; reordering them gives a different permutation. Pivots are
            // 1-based, hence the -1.
            for (int i = 0; i < piv.Length; i++)
            {
                if (i != piv[i] - 1)
                {
                    double temp = vector[i];
                    vector[i] = vector[piv[i] - 1];
                    vector[piv[i] - 1] = temp;
                }
            }

            return vector;
        }

        /// <summary>
        /// Permutes the rows of a matrix according the pivoting matrix P.
        /// </summary>
        /// <param name="matrix">The matrix to which to apply P.</param>
        /// <returns>The matrix, or a copy of the provided one in which the rows have
        /// been permuted.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is null.</exception>
        /// <exception cref="OutOfMemoryException">Insufficient memory was available to
        /// perform the computation.</exception>
        /// <exception cref="DimensionMismatchException">The row count of <paramref name="matrix"/>
        /// is smaller than the length of the pivoting vector.</exception>
        public GeneralMatrix ApplyP(Matrix matrix)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }

            this.Decompose();

            if (piv.Length > matrix.rowCount)
            {
                throw new DimensionMismatchException();
            }

            return ApplyP(matrix.ToGeneralMatrix(), true);
        }

        /// <summary>
        /// Permutes the rows of a matrix according the pivoting matrix P, with the option
        /// to overwrite the provided matrix.
        /// </summary>
        /// <param name="matrix">The matrix to which to apply P.</param>
        /// <param name="overwrite">A value indicating whether the provided matrix
        /// must be overwritten.</param>
        /// <returns>The matrix, or a copy of the provided one in which the rows have
        /// been permuted.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="matrix"/> is null.</exception>
        /// <exception cref="OutOfMemoryException">Insufficient memory was available to
        /// perform the computation.</exception>
        /// <exception cref="DimensionMismatchException">The row count of <paramref name="matrix"/>
        /// is smaller than the length of the pivoting vector.</exception>
        public GeneralMatrix ApplyP(GeneralMatrix matrix, bool overwrite)
        {
            if (matrix == null)
            {
                ThrowException.ArgumentNull("matrix");
            }

            this.Decompose();

            if (piv.Length > matrix.rowCount)
            {
                throw new DimensionMismatchException();
            }

            // Moving one row in the offset costs 1 element for column-major storage and stride
            // elements for row-major storage.
            int multiplier = (matrix.elementOrder == MatrixElementOrder.ColumnMajor ? 1 : matrix.stride);
            if (overwrite)
            {
                // temp is a row view whose offset is moved onto the pivot row, so each swap runs
                // through the matrix's own storage.
                GeneralVector temp = (GeneralVector)matrix.GetRow(0);
                int i = 0;
                foreach (GeneralVector row in matrix.Rows)
                {
                    temp.offset = matrix.offset + (piv[i++] - 1) * multiplier;
                    GeneralVector.Swap(temp, row);
                    // Rows past the pivot count are left where they are.
                    if (i == piv.Length)
                    {
                        break;
                    }
                }

                return matrix;
            }
            else
            {
                GeneralMatrix result = new GeneralMatrix(matrix.rowCount, matrix.columnCount);
                GeneralVector temp = (GeneralVector)matrix.GetRow(0);
                // The interchanges are replayed in order on the row numbers, so each row is read
                // from the source row that the in-place branch moves to its position.
                int[] sourceRows = new int[matrix.rowCount];
                for (int k = 0; k < sourceRows.Length; k++)
                {
                    sourceRows[k] = k;
                }
                for (int k = 0; k < piv.Length; k++)
                {
                    int swap = sourceRows[k];
                    sourceRows[k] = sourceRows[piv[k] - 1];
                    sourceRows[piv[k] - 1] = swap;
                }
                int i = 0;
                foreach (GeneralVector row in result.Rows)
                {
                    temp.offset = matrix.offset + sourceRows[i++] * multiplier;
                    temp.CopyTo(row);
                }
                return result;
            }
        }

        /// <summary>
        /// Returns a matrix object containing the upper triangular factor
        /// of the LU decomposition.
        /// </summary>
        public BandMatrix UpperTriangularFactor
        {
            get
            {
                this.Decompose();

                // U keeps the widened upper bandwidth, which includes the fill-in from pivoting.
                return BandMatrix.Extract(lu, 0, lu.UpperBandwidth, Intent.Writable);
            }
        }

        /// <summary>
        /// Solves the linear equation.
        /// </summary>
        /// <param name="rightHandSide">The right hand side.</param>
        /// <param name="overwrite">Overwrite the right-hand side?</param>
        /// <returns>The solution vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is null.</exception>
        /// <exception cref="MatrixSingularException">The matrix is singular.</exception>
        /// <exception cref="OutOfMemoryException">Insufficient memory was available to perform
        /// the computation.</exception>
        public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }

            this.Decompose();
            // Singularity is checked first because a zero pivot would make the band solve divide
            // by zero.
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            GeneralVector result = rightHandSide;
            if (!overwrite)
            {
                result = (GeneralVector)rightHandSide.Clone();
            }

            int info;

            int elementCount;
            // A strided vector is gathered into contiguous storage for the kernel and written back
            // afterwards.
            double[] data = Kernel.CopyToContiguousStorage(
                 result, out elementCount);

            Kernel.Lapack.Dgbtrs(TransposeOperation.None,
                this.lu.rowCount, this.lu.lowerBandwidth, this.lu.upperBandwidth, 1,
                lu.data, 0, lu.stride,
                this.piv, data, elementCount, result.length, out info);

            Kernel.CopyFromContiguousStorage(data, result);
            return result;

        }

        /// <summary>
        /// Solves the linear equation.
        /// </summary>
        /// <param name="rightHandSide">The right hand side.</param>
        /// <param name="overwrite">Overwrite the right-hand side?</param>
        /// <returns>The solution vector.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="rightHandSide"/> is null.</exception>
        /// <exception cref="MatrixSingularException">The matrix is singular.</exception>
        /// <exception cref="OutOfMemoryException">Insufficient memory was available to perform
        /// the computation.</exception>
        public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }

            this.Decompose();
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            GeneralMatrix result = rightHandSide;
            if (!overwrite)
            {
                result = (GeneralMatrix)rightHandSide.Clone();
            }

            int info = 0;

            // The data block supplies a layout the kernel accepts, and Restore copies the result
            // back into result.
            Kernel.DoubleDataBlock dataBlock = new Kernel.DoubleDataBlock(result);

            Kernel.Lapack.Dgbtrs(TransposeOperation.None,
                this.lu.rowCount, this.lu.lowerBandwidth, this.lu.upperBandwidth, result.columnCount,
                lu.data, 0, lu.stride,
                this.piv, dataBlock.Data, dataBlock.Offset, dataBlock.Stride,
                out info);

            dataBlock.Restore(result);

            return result;
        }

        public override GeneralMatrix SolveTranspose(GeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }

            this.Decompose();
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            GeneralMatrix result = rightHandSide;
            if (!overwrite)
            {
                result = (GeneralMatrix)rightHandSide.Clone();
            }

            int info = 0;

            Kernel.DoubleDataBlock dataBlock = new Kernel.DoubleDataBlock(result);

            // Solves with the transpose of A, using the same factors.
            Kernel.Lapack.Dgbtrs(TransposeOperation.Transpose,
                this.lu.rowCount, this.lu.lowerBandwidth, this.lu.upperBandwidth, result.columnCount,
                lu.data, 0, lu.stride,
                this.piv, dataBlock.Data, dataBlock.Offset, dataBlock.Stride,
                out info);

            dataBlock.Restore(result);

            return result;
        }

        public override GeneralVector SolveTranspose(GeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
            {
                ThrowException.ArgumentNull("rightHandSide");
            }

            this.Decompose();
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            GeneralVector result = rightHandSide;
            if (!overwrite)
            {
                result = (GeneralVector)rightHandSide.Clone();
            }

            int info;

            int elementCount;
            double[] data = Kernel.CopyToContiguousStorage(
                 result, out elementCount);

            Kernel.Lapack.Dgbtrs(TransposeOperation.Transpose,
                this.lu.rowCount, this.lu.lowerBandwidth, this.lu.upperBandwidth, 1,
                lu.data, 0, lu.stride,
                this.piv, data, elementCount, result.length, out info);

            Kernel.CopyFromContiguousStorage(data, result);
            return result;
        }

        /// <summary>
        /// Returns the rank of decomposed matrix.
        /// </summary>
        /// <param name="tolerance">The tolerance to use when computing the rank.</param>
        /// <returns>The rank of the decomposed matrix.</returns>
        public override int Rank(double tolerance)
        {
            this.Decompose();

            if (tolerance < 0)
            {
                // A negative tolerance asks for the default: epsilon times the larger dimension
                // times the one-norm taken before factoring.
                tolerance = 2.2250738585072014e-16
                    * Math.Max(BaseMatrix.rowCount, BaseMatrix.columnCount) * this.oneNorm;
            }

            // Diagonal of U; entries whose magnitude exceeds the tolerance are counted toward the
            // rank.
            Vector diag = this.lu.GetDiagonal(0);
            int rank = 0;
            for (int i = 0; i < diag.Length; i++)
            {
                if (Math.Abs(diag[i]) > tolerance)
                {
                    rank++;
                }
            }

            return rank;

        }

        /// <summary>
        /// Returns the determinant of the decomposed matrix.
        /// </summary>
        /// <returns>The determinant of the decomposed matrix.</returns>
        /// <exception cref="DimensionMismatchException">The decomposed matrix
        /// is not square.</exception>
        public override double GetDeterminant()
        {
            if (BaseMatrix.rowCount != BaseMatrix.columnCount)
            {
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquare"));
            }

            this.Decompose();
            // det(A) = ±det(U), because L has a unit diagonal. Each recorded interchange flips the
            // sign.
            double result = this.UpperTriangularFactor.GetDeterminant();
            oddRowChanges = false;
            for (int i = 0; i < piv.Length; i++)
            {
                // Pivot entries that point to their own row are not interchanges and do not change
                // the parity.
                if (i != piv[i] - 1)
                {
                    oddRowChanges = !oddRowChanges;
                }
            }
            if (!oddRowChanges)
            {
                return result;
            }
            else
            {
                return -result;
            }
        }

        /// <summary>
        /// Returns the decomposed matrix's inverse.
        /// </summary>
        public override Matrix GetInverse()
        {
            if (BaseMatrix.rowCount != BaseMatrix.columnCount)
            {
                throw new DimensionMismatchException(Resources.GetString("matrixNotSquare"));
            }

            this.Decompose();
            if (IsSingular())
            {
                throw new MatrixSingularException();
            }

            // Each column of the identity is solved in place, so the result is A^-1.
            GeneralMatrix inverse = GeneralMatrix.GetIdentity(lu.columnCount);
            int info;
            Kernel.Lapack.Dgbtrs(TransposeOperation.None,
                this.lu.rowCount, this.lu.lowerBandwidth, this.lu.upperBandwidth,
                lu.columnCount, lu.data, 0, lu.stride,
                this.piv, inverse.data, inverse.offset, inverse.stride, out info);

            return inverse;
        }

        /// <summary>
        /// Estimates the condition number of the decomposed matrix using the 1-norm.
        /// </summary>
        /// <returns>The condition number.</returns>
        public override double EstimateConditionNumber()
        {
            this.Decompose();

            int result;
            double rconditionNumber;

            // The routine needs the one-norm of the original matrix, which is cached before
            // factorization.
            Kernel.Lapack.Dgbcon(MatrixNorm.OneNorm, this.lu.rowCount,
                this.lu.lowerBandwidth, this.lu.upperBandwidth,
                this.lu.data, 0, this.lu.stride,
                this.piv, this.oneNorm, out rconditionNumber, out result);

            // The routine returns the reciprocal condition number; if it is 0, the result is
            // positive infinity.
            return 1 / rconditionNumber;
        }

        #endregion

    }
}
