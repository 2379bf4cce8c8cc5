using System;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
	/// <summary>
	/// Represents a Cholesky decomposition of a Hermitian positive-definite complex matrix.
	/// </summary>
	/// <remarks>
	/// <para>The decomposition consists of a triangular factor and its conjugate transpose whose product is the original matrix.</para>
	/// </remarks>
	public sealed class ComplexCholeskyDecomposition : ComplexDecomposition
	{
		ComplexHermitianMatrix g;
		double oneNorm;

		/// <summary>
		/// Initializes a new instance of the class based on a <see cref="ComplexHermitianMatrix"/> object.
		/// </summary>
		/// <param name="matrix">The <see cref="ComplexHermitianMatrix"/> object to be decomposed.</param>
		public ComplexCholeskyDecomposition(ComplexHermitianMatrix matrix)
			: this(matrix, false)
		{
			g = matrix;
		}

		/// <summary>
		/// Initializes a new instance of the class based on a <see cref="ComplexHermitianMatrix"/> object,
		/// with the option to overwrite the Hermitian matrix's content.
		/// </summary>
		/// <param name="matrix">The <see cref="ComplexHermitianMatrix"/> object to be decomposed.</param>
		/// <param name="overwrite"><B>true</B> to use space used by the Hermitian matrix to store the decomposition result; otherwise, <B>false</B>.</param>
		public ComplexCholeskyDecomposition(ComplexHermitianMatrix matrix, bool overwrite)
			: base(matrix)
		{
			g = matrix;
			this.Overwrite = overwrite;
		}

		

		/// <summary>
		/// Computes the decomposition
		/// </summary>
		public override void Decompose()
		{
			if (Done)
				return;
			// The one-norm is taken before factoring overwrites g; the condition estimate and the
			// default tolerance use the norm of the original matrix.
			oneNorm = g.OneNorm();
			// A shallow copy keeps the factor from overwriting the caller's matrix unless
			// Overwrite was requested.
			g = (ComplexHermitianMatrix)g.ShallowCopy();
			if (!Overwrite)
				g.CloneData();

			int info = 0;
			// Zpotrf factors only the triangle named by triangleMode in place. The other triangle
			// keeps the old values, so TriangularFactor extracts just the factor's triangle.
			ComplexKernel.Lapack.Zpotrf(g.triangleMode, g.rowCount, g.data, g.offset, g.stride, out info);
			if (info > 0)
				throw new MatrixNotPositiveDefiniteException();
			Done = true;
		}

		/// <summary>
		/// Gets a <see cref="ComplexTriangularMatrix"/> object representing
		/// the triangular factor of this decomposition.
		/// </summary>
		public ComplexTriangularMatrix TriangularFactor
		{
			get
			{
				Decompose();
				if (g.TriangleMode == MatrixTriangleMode.Lower)
				{
					return ComplexTriangularMatrix.ExtractLowerTriangle(g);
				}
				else
				{
					return ComplexTriangularMatrix.ExtractUpperTriangle(g);
				}
			}
		}

		/// <summary>
		/// Solves the system of linear equations with the given right hand side.
		/// </summary>
		/// <param name="rightHandSide">The right hand side.</param>
		/// <param name="overwrite">if set to <see langword="true"/> the solution is written into the right hand side vector.</param>
		/// <returns>A <see cref="ComplexGeneralVector"/> object representing the solution.</returns>
		/// <exception cref="MatrixSingularException"></exception>
		public override ComplexGeneralVector Solve(ComplexGeneralVector rightHandSide, bool overwrite)
		{
			if (rightHandSide == null)
				ThrowException.ArgumentNull("rightHandSide");
			if (BaseMatrix.columnCount != rightHandSide.Length)
				throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);

			Decompose();
			if (IsSingular())
				throw new MatrixSingularException();

			ComplexGeneralVector result = rightHandSide;
			if (!overwrite)
				result = (ComplexGeneralVector)result.Clone();

			int info = 0;
			int stride;
			DoubleComplex[] vData = ComplexKernel.CopyToContiguousStorage(result, out stride);
			ComplexKernel.Lapack.Zpotrs(g.triangleMode, g.rowCount, 1, g.data, g.offset, g.stride, vData, stride, result.length, out info);
			ComplexKernel.CopyFromContiguousStorage(vData, result);
			return result;
		}

		/// <summary>
		/// Solves the system of linear equations with the given right hand side matrix.
		/// </summary>
		/// <param name="rightHandSide">The right hand side.</param>
		/// <param name="overwrite">if set to <see langword="true"/> the solution is written into the right hand side matrix.</param>
		/// <returns>A <see cref="ComplexGeneralMatrix"/> object representing the solution.</returns>
		/// <exception cref="MatrixSingularException"></exception>
		public override ComplexGeneralMatrix Solve(ComplexGeneralMatrix rightHandSide, bool overwrite)
		{
			if (rightHandSide == null)
				ThrowException.ArgumentNull("rightHandSide");
			if (BaseMatrix.columnCount != rightHandSide.rowCount)
				throw new DimensionMismatchException(DimensionType.Row, "rightHandSide", DimensionType.Column);

			Decompose();
			if (IsSingular())
				throw new MatrixSingularException();
			ComplexGeneralMatrix result = rightHandSide;
			if (!overwrite)
				result = result.ToGeneralMatrix();

			int info = 0;
			
			ComplexKernel.DoubleComplexDataBlock dataBlock = new ComplexKernel.DoubleComplexDataBlock(result);
			ComplexKernel.Lapack.Zpotrs(g.triangleMode, g.rowCount, result.columnCount, g.data, g.offset, g.stride, dataBlock.Data, dataBlock.Offset, dataBlock.Stride, out info);
			dataBlock.Restore(result);
			return result;
		}

		/// <summary>
		/// Computes the determinant of the decomposed matrix.
		/// </summary>
		/// <returns>The determinant of the decomposed matrix.</returns>
		public override DoubleComplex GetDeterminant()
		{
			DoubleComplex d = TriangularFactor.GetDeterminant();
			// As in the band case, the determinant is the square of the triangular factor's
			// determinant.
			return d * d;
		}

		/// <summary>
		/// Gets the inverse of the original matrix.
		/// </summary>
		/// <returns>A <see cref="ComplexMatrix"/> representing the inverse.</returns>
		/// <exception cref="MatrixSingularException"></exception>
		public override ComplexMatrix GetInverse()
		{
			Decompose();
			if (IsSingular())
				throw new MatrixSingularException();

			ComplexHermitianMatrix inv;
			// The clone holds the Cholesky factor, and Zpotri turns it into the inverse in place.
			// Only the triangle named by triangleMode holds the inverse.
			inv = (ComplexHermitianMatrix)g.Clone();
			int info = 0;
			ComplexKernel.Lapack.Zpotri(inv.triangleMode, inv.rowCount, inv.data, inv.offset, inv.stride, out info);
			
			return inv;

		}

		/// <summary>
		/// Gets an estimate of the condition number
		/// </summary>
		public override double EstimateConditionNumber()
		{
			Decompose();
			int info = 0;
			double rcond = 0;
			ComplexKernel.Lapack.Zpocon(g.triangleMode, g.rowCount, g.data, g.offset, g.stride, oneNorm, out rcond, out info);
			
			// Zpocon returns a reciprocal value, and this line inverts it. A value near zero
			// signals near singularity.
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
			ComplexVector diag = g.GetDiagonal(0);
			int rank = 0;

			// The diagonal of the factor is real and positive for a successful factorization, and
			// the modulus is compared against the tolerance.
			for (int i = 0; i < diag.Length; i++)
				if (diag[i].Modulus > tolerance)
					rank++;

			return rank;
		}

	}
}
