using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
	/// <summary>
	/// Represents an object that can solve the complex least squares problem.
	/// </summary>
	public sealed class ComplexLeastSquaresSolver
	{
		#region Internal data
		ComplexMatrix matrix;
		ComplexGeneralVector solution;
		ComplexVector predictions;
		ComplexVector residues;
		ComplexVector rhs;

		/// <summary>
		/// A value of -1 marks the RSS as not yet computed; the QR path fills it in during solving.
		/// </summary>
		double residualSumOfSquares;

		LeastSquaresSolutionMethod method;
		#endregion
		#region Private methods
		void SolveInternal()
		{
			// The solve runs once; changing SolutionMethod afterwards has no effect because the
			// cached solution is returned.
			if (null != solution)
				return;

			switch (method)
			{
				case LeastSquaresSolutionMethod.NormalEquations:
					// The normal equations form A^H A and A^H b and solve them by Cholesky, which
					// needs A^H A to be positive definite, that is full column rank.
					ComplexHermitianMatrix A = ComplexHermitianMatrix.FromOuterProduct(matrix);
					ComplexGeneralVector b = ComplexMatrix.Multiply(rhs, matrix);

					ComplexCholeskyDecomposition d = new ComplexCholeskyDecomposition(A);
					solution = d.Solve(b, true);
					break;

				case LeastSquaresSolutionMethod.QRDecomposition:
					ComplexQRDecomposition qrd = new ComplexQRDecomposition(matrix);

					ComplexGeneralVector qtb = rhs.ToGeneralVector();
					// Applying Q^H to a copy of b leaves the original right-hand side untouched
					// for the residuals.
					qrd.ApplyQ(TransposeOperation.ConjugateTranspose, qtb);

					// The solution is the first n elements of Qy
					solution = qtb.GetSubvector(0, matrix.ColumnCount - 1).ToGeneralVector();

					// The residual sum of squares is the norm of the rest
					residualSumOfSquares = qtb.GetSubvector(matrix.ColumnCount,
						qtb.Length - 1).NormSquared();

					// The first n entries of Q^H b are solved in place against R to give x.
					qrd.UpperTriangularFactor.Solve(solution, true);
					break;
			}
		}

		#endregion
		#region Public properties

		/// <summary>
		/// Gets or sets the least squares method used.
		/// </summary>
		public LeastSquaresSolutionMethod SolutionMethod
		{
			get { return method; }
			set { method = value; }
		}

		/// <summary>
		/// Solves the least squares problem.
		/// </summary>
		/// <returns>The least squares solution vector.</returns>
		public ComplexVector Solve()
		{
			SolveInternal();
			return solution;
		}

		/// <summary>
		/// Gets the least squares solution vector.
		/// </summary>
		/// <value>A vector of the least squares solution.</value>
		public ComplexVector Solution
		{
			get { return Solve(); }
		}
		#endregion
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ComplexLeastSquaresSolver"/> class
		/// on the observation matrix and the outcome vector.
		/// </summary>
		/// <param name="observations">The independent matrix block of the equation.</param>
		/// <param name="outcomes">The dependent vector block.</param>
		public ComplexLeastSquaresSolver(ComplexGeneralMatrix observations, ComplexVector outcomes)
		{
			matrix = observations;
			rhs = outcomes;
			// This is the not-computed sentinel that GetResidualSumOfSquares checks for.
			residualSumOfSquares = -1;
			method = LeastSquaresSolutionMethod.QRDecomposition;
		}
		#endregion
		#region Public methods

		/// <summary>
		/// Gets the vector of residuals from the least squares solution.
		/// </summary>
		/// <returns>The vector of residuals.</returns>
		public ComplexVector GetResiduals()
		{
			if (null == residues)
				residues = rhs - GetPredictions();

			return residues;
		}
		[Obsolete("Use the GetResiduals method instead.")]
		public ComplexVector GetResidues()
		{
			if (null == residues)
				residues = rhs - GetPredictions();

			return residues;
		}

		/// <summary>
		/// Gets the vector of predictions from the least squares solution.
		/// </summary>
		/// <returns>The vector of predictions.</returns>
		public ComplexVector GetPredictions()
		{
			if (null == predictions)
			{
				SolveInternal();
				// Predictions are A x and are cached, as are the residuals derived from them.
				predictions = matrix * solution;
			}

			return predictions;
		}
		/// <summary>
		/// Gets the residual sum of squares (RSS).
		/// </summary>
		/// <returns>The residual sum of squares</returns>
		public double GetResidualSumOfSquares()
		{
			// A true RSS of 0 also falls into this branch and is recomputed on every call, which
			// is harmless but repeated.
			if (residualSumOfSquares <= 0)
				residualSumOfSquares = GetResiduals().NormSquared();

			return residualSumOfSquares;
		}
		#endregion
	}
}
