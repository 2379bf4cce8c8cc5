using System;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a Cholesky decomposition of a symmetric positive-definite band matrix.
    /// </summary>
    /// <remarks>
    /// <para>The decomposition consists of an upper triangular band matrix U such that A = U<sup>T</sup>U.</para>
    /// </remarks>
    public sealed class BandCholeskyDecomposition : Decomposition
    {
        BandMatrix g;
        double oneNorm;

        /// <summary>
        /// Initializes a new instance of the class based on a <see cref="Extreme.Mathematics.LinearAlgebra.BandMatrix"/> object.
        /// </summary>
        /// <param name="matrix">The matrix to be decomposed.</param>
        public BandCholeskyDecomposition(BandMatrix matrix)
            : this(matrix, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class based on a <see cref="Extreme.Mathematics.LinearAlgebra.BandMatrix"/> object,
        /// with the option to overwrite the band matrix's content.
        /// </summary>
        /// <param name="matrix">The <see cref="Extreme.Mathematics.LinearAlgebra.BandMatrix"/> object to be decomposed.</param>
        /// <param name="overwrite"><B>true</B> to use space used by the band matrix to store the decomposition result; otherwise, <B>false</B>.</param>
        public BandCholeskyDecomposition(BandMatrix matrix, bool overwrite)
            : base(matrix)
        {
            if (matrix == null)
                ThrowException.ArgumentNull("matrix");
            g=matrix;
            this.Overwrite = overwrite;
        }

        /// <summary>
        /// Computes the decomposition
        /// </summary>
        public override void Decompose()
        {
            // Decompose is idempotent; each public member calls it first, so the factorization
            // runs at most once.
            if (Done)
                return;
            // The one-norm is taken before factoring because the stored data is replaced by the
            // factor; EstimateConditionNumber and the default Rank tolerance both need the norm of
            // the original matrix.
            oneNorm = g.OneNorm();
            // A shallow copy is made so that the structure fields changed below apply to this
            // decomposition's matrix object and not to the caller's.
            g = (BandMatrix)g.ShallowCopy();
            if (!Overwrite)
                g.CloneData();

            int info;
            // Dpbtrf factors the band in place, so g must already point at its own copy of the
            // data unless Overwrite is set; a positive info means a leading minor is not positive
            // definite.
            Kernel.Lapack.Dpbtrf(g.triangleMode, g.rowCount, g.upperBandwidth, g.data, 0, g.stride, out info);
            if (info > 0)
                throw new MatrixNotPositiveDefiniteException();

            // Remove lower band
            g.lowerBandwidth = 0;
            // After factoring, the stored band is the upper triangular factor U, so the matrix is
            // relabelled as upper triangular with no lower band.
            g.structure = MatrixStructure.Triangular;
            g.triangleMode = MatrixTriangleMode.Upper;
            Done = true;
        }

        /// <summary>
        /// Gets an <see cref="Extreme.Mathematics.LinearAlgebra.BandMatrix"/> object representing the upper triangular factor (L<sup>T</sup>)
        /// of this decomposition.
        /// </summary>
        public BandMatrix UpperTriangularFactor
        {
            get
            {
                Decompose();
                return g;
            }
        }

        /// <summary>
        /// Solves the system of linear equations with the given right hand side.
        /// </summary>
        /// <param name="rightHandSide">The right hand side.</param>
        /// <param name="overwrite">if set to <see langword="true"/> the solution is written into the right hand side vector, if the right hand side vector is a
        /// <see cref="Extreme.Mathematics.LinearAlgebra.GeneralVector"/> object.</param>
        /// <returns>A <see cref="Extreme.Mathematics.LinearAlgebra.GeneralVector"/> object representing the solution.</returns>
        /// <exception cref="MatrixSingularException"></exception>
        public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");
            if (BaseMatrix.columnCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);

            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();

            GeneralVector result = rightHandSide;
            if (!overwrite)
                result = (GeneralVector)result.Clone();

            int stride, info;
            double[] vData = Extreme.Mathematics.LinearAlgebra.Kernel.CopyToContiguousStorage(result, out stride);
            // The factor is passed as band storage with leading dimension g.stride; the
            // result data is copied to contiguous storage first because LAPACK needs unit spacing.
            Kernel.Lapack.Dpbtrs(g.triangleMode, g.rowCount, g.upperBandwidth, 1, g.data, 0, g.stride, vData, stride, result.length, out info);
            Extreme.Mathematics.LinearAlgebra.Kernel.CopyFromContiguousStorage(vData, result);
            return result;
        }

        /// <summary>
        /// Solves the system of linear equations with the given right hand side.
        /// </summary>
        /// <param name="rightHandSide">The right hand side.</param>
        /// <param name="overwrite">if set to <see langword="true"/> the solution is written into the right hand side matrix, if the right hand side matrix is a
        /// <see cref="Extreme.Mathematics.LinearAlgebra.GeneralMatrix"/> object.</param>
        /// <returns>A <see cref="Extreme.Mathematics.LinearAlgebra.GeneralMatrix"/> object representing the solution.</returns>
        /// <exception cref="MatrixSingularException"></exception>
        public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite)
        {
            if (rightHandSide == null)
                ThrowException.ArgumentNull("rightHandSide");
            if (BaseMatrix.columnCount != rightHandSide.rowCount)
                throw new DimensionMismatchException(DimensionType.Row, "rightHandSide", DimensionType.Column);

            Decompose();
            if (IsSingular())
                throw new MatrixSingularException();

            GeneralMatrix result = rightHandSide;
            if (!overwrite)
                result = result.ToGeneralMatrix();

            int info;
            Kernel.DoubleDataBlock blk = new Kernel.DoubleDataBlock(result);
            // The matrix overload uses the band solver with the upper bandwidth, solving all
            // columns of the right hand side in one call.
            Kernel.Lapack.Dpbtrs(g.triangleMode, g.rowCount, g.upperBandwidth, result.columnCount, g.data, 0, g.stride, blk.Data, blk.Offset, blk.Stride, out info);
            blk.Restore(result);
            return result;
        }

        /// <summary>
        /// Solves the system of linear equations with the transposed of the given right hand side.
        /// </summary>
        /// <param name="rightHandSide">The right hand side.</param>
        /// <param name="overwrite">if set to <see langword="true"/> the solution is written into the right hand side matrix, if the right hand side matrix is a
        /// <see cref="Extreme.Mathematics.LinearAlgebra.GeneralMatrix"/> object.</param>
        /// <returns>A <see cref="Extreme.Mathematics.LinearAlgebra.GeneralMatrix"/> object representing the solution.</returns>
        /// <exception cref="MatrixSingularException"></exception>
        public override GeneralMatrix SolveTranspose(GeneralMatrix rightHandSide, bool overwrite)
        {
            // A is symmetric, so A transposed equals A and the transpose solve is the same as the
            // ordinary solve.
            return Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves the system of linear equations with the transpose of the left hand side matrix and the given right hand side.
        /// </summary>
        /// <param name="rightHandSide">The right hand side.</param>
        /// <param name="overwrite">if set to <see langword="true"/> the solution is written into the right hand side vector, if the right hand side vector is a
        /// <see cref="Extreme.Mathematics.LinearAlgebra.GeneralVector"/> object.</param>
        /// <returns>A <see cref="Extreme.Mathematics.LinearAlgebra.GeneralVector"/> object representing the solution.</returns>
        /// <exception cref="MatrixSingularException"></exception>
        public override GeneralVector SolveTranspose(GeneralVector rightHandSide, bool overwrite)
        {
            return Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Computes the determinant of the decomposed matrix.
        /// </summary>
        /// <returns>The determinant of the decomposed matrix.</returns>
        public override double GetDeterminant()
        {
            // det(A) = det(U^T) det(U) = det(U)^2. For example, a diagonal of 2 and 3 in U gives 6
            // squared, which is 36.
            double d = UpperTriangularFactor.GetDeterminant();
            return d * d;
        }

        /// <summary>
        /// Gets the inverse of the original matrix.
        /// </summary>
        /// <returns>A <see cref="Matrix"/> representing the inverse.</returns>
        /// <exception cref="MatrixSingularException"></exception>
        public override Matrix GetInverse()
        {
            // Solving against the identity gives A inverse. The identity is a new matrix, so it is
            // overwritten in place.
            GeneralMatrix Inv = Solve(GeneralMatrix.GetIdentity(g.rowCount), true);
            // The inverse of a symmetric matrix is symmetric, so only its upper triangle is kept.
            return SymmetricMatrix.Extract(Inv, Inv.rowCount, 0, 0, MatrixTriangleMode.Upper);
        }

        /// <summary>
        /// Gets an estimate of the condition number: ||g|| * ||g<sup>-1</sup>||
        /// </summary>
        public override double EstimateConditionNumber()
        {
            Decompose();
            int info;
            double rcond;
            Kernel.Lapack.Dpbcon(g.triangleMode, g.rowCount, g.upperBandwidth, g.data, g.offset, g.stride, oneNorm, out rcond, out info);
            // Dpbcon returns the reciprocal condition number, and this line inverts it. A value of
            // rcond near zero gives a very large result.
            return (1.0 / rcond);
        }

        /// <summary>
        /// Computes the rank of the original matrix.
        /// </summary>
        /// <param name="tolerance">A tolerance value - any singular value less than or equal to the tolerance is considered zero. Use a negative value to get a default tolerance.</param>
        public override int Rank(double tolerance)
        {
            Decompose();
            if (tolerance < 0.0)
                tolerance = 2.22507385850720138309E-16 * Math.Max(BaseMatrix.rowCount, BaseMatrix.columnCount) * oneNorm;
            // The diagonal of U is counted. A diagonal entry is counted toward the rank only when
            // it is above the tolerance.
            Vector diag = g.GetDiagonal(0);
            int rank = 0;

            for (int i = 0; i < diag.Length; i++)
                if (Math.Abs(diag[i]) > tolerance)
                    rank++;

            return rank;
        }
    }
}
