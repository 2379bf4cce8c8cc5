/*
 * Computes the singular value decomposition A = U Σ Vᵀ of a matrix with LAPACK's dgesdd, then uses
 * it for singular values, condition number, determinant, inverse, rank, linear solves and the
 * pseudoinverse. Decompose runs lazily: the query members call it first, and it returns early once
 * done. The exception is when singular vectors are needed but were not computed; then it runs
 * again. The fields a, s, u and v are the state that Decompose writes and the other members read.
 * requestedFactors decides whether U and V are formed, and members that need them set it to All
 * before calling Decompose.
 */
namespace Extreme.Mathematics.LinearAlgebra
{
	public class SingularValueDecomposition : Decomposition
	{
		/// <summary>
		/// Working matrix passed to dgesdd. It is BaseMatrix itself when overwriting and that
		/// matrix is a GeneralMatrix, otherwise a fresh copy.
		/// </summary>
		private GeneralMatrix a;
		/// <summary>
		/// Singular values in the order dgesdd returns them, largest first; the singular test,
		/// condition number, Rank and GetPseudoInverse all depend on that order.
		/// </summary>
		private GeneralVector s;
		private GeneralMatrix u;
		/// <summary>
		/// Holds V rather than Vᵀ. dgesdd writes Vᵀ column-major, and reading that buffer as a
		/// row-major matrix yields its transpose.
		/// </summary>
		private GeneralMatrix v;

		private SingularValueDecompositionFactors requestedFactors =
			SingularValueDecompositionFactors.All;

		public SingularValueDecomposition(Matrix matrix)
			: this(matrix, SingularValueDecompositionFactors.All)
		{
		}

		public SingularValueDecomposition(
			Matrix matrix, 
			SingularValueDecompositionFactors requestedFactors)
			: base(matrix)
		{
			this.requestedFactors = requestedFactors;
		}

		/// <summary>
		/// With overwrite set, dgesdd works directly in the input's storage, so the input's
		/// contents are lost after Decompose.
		/// </summary>
		public SingularValueDecomposition(GeneralMatrix matrix, bool overwrite)
			: this(matrix, SingularValueDecompositionFactors.All, overwrite)
		{
		}

		public SingularValueDecomposition(
			GeneralMatrix matrix,
			SingularValueDecompositionFactors requestedFactors,
			bool overwrite)
			: base(matrix, overwrite)
		{
			this.requestedFactors = requestedFactors;
		}

		public override void Decompose()
		{
			// A finished decomposition is reused unless singular vectors are now requested and u
			// was never built. Recomputing from an overwritten input is impossible, so that case
			// throws.
			if (Done)
			{
				if (this.u != null || (requestedFactors &
					 (SingularValueDecompositionFactors.LeftSingularVectors |
					  SingularValueDecompositionFactors.RightSingularVectors)) == 0)
					return;
				if (Overwrite)
					ThrowException.InvalidOperation();
			}
		  
			if (Overwrite)
				a = BaseMatrix as GeneralMatrix;
			else
				a = null;

			if (a == null)
				a = BaseMatrix.ToGeneralMatrix();

			int m = a.rowCount;
			int n = a.columnCount;
			int minMn = System.Math.Min(m, n);

			// Prepare S, U, V
			int ldu = 1;
			int ldv = 1;
			double[] u = new double[1];
			double[] vt = new double[1];
			double[] s = new double[minMn];

			bool leftSingularRequested =
				 (requestedFactors &
				  SingularValueDecompositionFactors.LeftSingularVectors) ==
				 SingularValueDecompositionFactors.LeftSingularVectors;
			bool rightSingularRequested =
				 (requestedFactors &
				  SingularValueDecompositionFactors.RightSingularVectors) ==
				 SingularValueDecompositionFactors.RightSingularVectors;

			if (leftSingularRequested || rightSingularRequested)
			{
				// m × minMn holds the thin U that jobz 'S' produces.
				this.u = new GeneralMatrix(m, minMn);
				ldu = this.u.stride;
				u = this.u.data;
			}

			if (leftSingularRequested || rightSingularRequested)
			{
				this.v = new GeneralMatrix(n, n, MatrixElementOrder.RowMajor);
				ldv = this.v.stride;
				vt = this.v.data;
			}

			// 'S' computes the leading min(m, n) singular vectors; 'N' computes singular values
			// only.
			char jobz = (leftSingularRequested || rightSingularRequested ?
				 'S' : 'N');

			int info;

			Kernel.Lapack.Dgesdd(jobz, m, n, a.data, a.offset, a.stride, s,
				 u, ldu, vt, ldv, out info);

			this.s = new GeneralVector(minMn, s, true);

			// Check if singular
			if (s[s.Length - 1] == 0)
			{
				SetSingular();
			}

			Done = true;
		}

		public SingularValueDecompositionFactors RequestedFactors
		{
			get
			{
				return requestedFactors;
			}
			set
			{
				// Once decomposed, the factor choice is fixed.
				if (Done)
					ThrowException.InvalidOperation();
				requestedFactors = value;
			}
		}

		/// <summary>
		/// Vector of singular values
		/// </summary>
		public GeneralVector SingularValues
		{
			get
			{
				Decompose();
				return s;
			}
		}

		public GeneralMatrix SingularValueMatrix
		{
			get
			{
				Decompose();

				// Builds a new rowCount × columnCount matrix and copies the singular values onto
				// its main diagonal.
				GeneralMatrix result = new GeneralMatrix(
					 BaseMatrix.rowCount, BaseMatrix.columnCount);

				s.CopyTo(result.GetDiagonal());

				return result;
			}
		}

		/// <summary>
		/// Matrix of left singular vectors
		/// </summary>
		public GeneralMatrix LeftSingularVectors
		{
			get
			{
				// If not yet decomposed, request the factor and decompose
				if (!Done)
				{
					requestedFactors |=
						 SingularValueDecompositionFactors.LeftSingularVectors;
					Decompose();
				}

				return u;
			}
		}

		/// <summary>
		/// Matrix of right singular vectors
		/// </summary>
		public GeneralMatrix RightSingularVectors
		{
			get
			{
				// If not yet decomposed, request the factor and decompose
				if (!Done)
				{
					requestedFactors |=
						 SingularValueDecompositionFactors.RightSingularVectors;
					Decompose();
				}

				return v;
			}
		}

		public override double EstimateConditionNumber()
		{
			Decompose();
			// Largest over smallest singular value, e.g. 8 and 0.5 give 16.
			return s[0] / s[s.Length - 1];
		}

		/// <summary>
		/// Multiplies all singular values and the determinants of U and V, which give the sign.
		/// For example, 3, 2 and 0.5 with det U = 1 and det V = -1 give -3.
		/// </summary>
		public override double GetDeterminant()
		{
			// Put all factors
			requestedFactors = SingularValueDecompositionFactors.All;
			Decompose();

			// Calculate product of values
			double result = u.GetDeterminant() * v.GetDeterminant();

			for (int i = 0; i < s.Length; i++)
				result *= s.GetValue(i);

			return result;
		}

		public override Matrix GetInverse()
		{
			if (BaseMatrix.rowCount != BaseMatrix.columnCount)
				throw Matrix.NotSquareException();

			// Put all factors
			requestedFactors = SingularValueDecompositionFactors.All;
			Decompose();

			if (IsSingular())
				throw new MatrixSingularException();

			GeneralMatrix result = new GeneralMatrix(
				 BaseMatrix.columnCount, BaseMatrix.rowCount);

			// Builds A⁻¹ = V Σ⁻¹ Uᵀ as a sum of rank-one terms (1/sᵢ)·vᵢ·uᵢᵀ, adding the
			// smallest-value terms first.
			for (int i = result.rowCount - 1; i >= 0; i--)
				result.AddOuterProduct(1 / s[i], v.GetColumn(i), u.GetColumn(i));

			return result;
		}

		public override int Rank(double tolerance)
		{
			Decompose();

			if (tolerance < 0)
				tolerance = 2.2250738585072014e-16 * System.Math.Max(a.rowCount, a.columnCount) *
					 s.GetValue(0);

			int i = 0;

			// Counts leading values above tolerance; the descending order means the first value at
			// or below it ends the count.
			for (; i < s.Length && s.GetValue(i) > tolerance; i++);

			return i;
		}

		public override GeneralMatrix Solve(GeneralMatrix rightHandSide, bool overwrite)
		{
			if (rightHandSide == null)
				ThrowException.ArgumentNull("rightHandSide");

			if (BaseMatrix.rowCount != BaseMatrix.columnCount)
				throw Matrix.NotSquareException();

			if (BaseMatrix.rowCount != rightHandSide.rowCount)
				throw Matrix.RowMismatchException("rightHandSide");

			// Put all factors
			requestedFactors = SingularValueDecompositionFactors.All;
			Decompose();

			if (IsSingular())
				throw new MatrixSingularException();

			// Without overwrite the solve works on a copy, leaving the caller's matrix unchanged.
			if (!overwrite)
				rightHandSide = rightHandSide.ToGeneralMatrix();

			// rightHandSide = u' * rightHandSide
			rightHandSide.PreMultiply(u.Transpose());

			// Divide by singular values
			int i = 0;
			// After the Uᵀ product, row i pairs with singular value i, so dividing each row
			// applies Σ⁻¹.
			foreach (GeneralVector row in rightHandSide.Rows)
				row.Multiply(1 / s.GetValue(i++));

			// Completes x = V Σ⁻¹ Uᵀ b.
			rightHandSide.PreMultiply(v);

			return rightHandSide;
		}

		public override GeneralVector Solve(GeneralVector rightHandSide, bool overwrite)
		{
			if (rightHandSide == null)
				ThrowException.ArgumentNull("rightHandSide");

			if (BaseMatrix.rowCount != BaseMatrix.columnCount)
				throw Matrix.NotSquareException();

			if (BaseMatrix.rowCount != rightHandSide.Length)
				throw new DimensionMismatchException(
					 DimensionType.Length, "rightHandSide", DimensionType.Row);

			// Put all factors
			requestedFactors = SingularValueDecompositionFactors.All;
			Decompose();

			if (IsSingular())
				throw new MatrixSingularException();

			if (!overwrite)
				rightHandSide = rightHandSide.ToGeneralVector();

			// rightHandSide = u' * rightHandSide
			rightHandSide.Multiply(u, MatrixOperationSide.Right);

			rightHandSide.ComponentwiseDivide(s);

			rightHandSide.Multiply(v);

			return rightHandSide;
		}

		public override GeneralMatrix SolveTranspose(
			GeneralMatrix rightHandSide, bool overwrite)
		{
			if (rightHandSide == null)
				ThrowException.ArgumentNull("rightHandSide");

			if (BaseMatrix.rowCount != BaseMatrix.columnCount)
				throw Matrix.NotSquareException();

			if (BaseMatrix.rowCount != rightHandSide.rowCount)
				throw Matrix.RowMismatchException("rightHandSide");

			// Put all factors
			requestedFactors = SingularValueDecompositionFactors.All;
			Decompose();

			if (IsSingular())
				throw new MatrixSingularException();

			if (!overwrite)
				rightHandSide = rightHandSide.ToGeneralMatrix();

			// rightHandSide = v' * rightHandSide
			rightHandSide.PreMultiply(v.Transpose());

			// Divide by singular values
			int i = 0;
			foreach (GeneralVector row in rightHandSide.Rows)
				row.Multiply(1 / s.GetValue(i++));

			rightHandSide.PreMultiply(u);

			return rightHandSide;
		}

		public override GeneralVector SolveTranspose(
			GeneralVector rightHandSide, bool overwrite)
		{
			if (rightHandSide == null)
				ThrowException.ArgumentNull("rightHandSide");

			if (BaseMatrix.rowCount != BaseMatrix.columnCount)
				throw Matrix.NotSquareException();

			if (BaseMatrix.rowCount != rightHandSide.Length)
				throw new DimensionMismatchException(
					 DimensionType.Length, "rightHandSide", DimensionType.Row);

			// Put all factors
			requestedFactors = SingularValueDecompositionFactors.All;
			Decompose();

			if (IsSingular())
				throw new MatrixSingularException();

			if (!overwrite)
				rightHandSide = rightHandSide.ToGeneralVector();

			// rightHandSide = v' * rightHandSide
			rightHandSide.Multiply(v, MatrixOperationSide.Right);

			rightHandSide.ComponentwiseDivide(s);

			rightHandSide.Multiply(u);

			return rightHandSide;
		}

		public GeneralMatrix GetPseudoInverse()
		{
			// Uses the fixed constant as an absolute cutoff, not scaled by matrix size or by the
			// largest singular value.
			return GetPseudoInverse(2.2250738585072014e-16);
		}

		public GeneralMatrix GetPseudoInverse(double tolerance)
		{
			// Put all factors
			requestedFactors = SingularValueDecompositionFactors.All;
			Decompose();

			GeneralMatrix inverse = new GeneralMatrix(
				 BaseMatrix.columnCount, BaseMatrix.rowCount);

			// Stops at the first singular value not above tolerance. For example, values 4 and
			// 1e-20 give only 0.25·v₀·u₀ᵀ, dropping the tiny term. The result is columnCount ×
			// rowCount, so rectangular inputs work.
			for (int i = 0; i < s.Length && s[i] > tolerance; i++)
				inverse.AddOuterProduct(1 / s[i], v.GetColumn(i), u.GetColumn(i));

			return inverse;
		}
	}
}
