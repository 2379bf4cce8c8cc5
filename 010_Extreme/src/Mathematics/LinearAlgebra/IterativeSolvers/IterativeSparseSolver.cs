using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra.IterativeSolvers.Preconditioners;

namespace Extreme.Mathematics.LinearAlgebra.IterativeSolvers
{
	/// <summary>
	/// Base class for iterative sparse linear solvers based on 
	/// conjugate gradient methods.
	/// </summary>
	/// <seealso cref="BiConjugateGradientSolver"/>
	/// <seealso cref="SparseMatrix"/>
	/// <seealso cref="Preconditioner"/>
	public abstract class IterativeSparseSolver : ManagedIterativeAlgorithm<DenseVector>
	{
		#region Private fields

		LinearOperator linearOperator;
		Vector rightHandSide, initialGuess;
		DenseVector solution;
		DenseVector correction;
		DenseVector residuals;
		VectorConvergenceTest residualTest;
		VectorConvergenceTest solutionTest;
		Preconditioner preconditioner;
		Preconditioner leftPreconditioner;

		#endregion
		
		/// <summary>
		/// Initializes a new instance of the IterativeSparseSolver class.
		/// </summary>
		/// <param name="linearOperator">Linear operator.</param>
		protected IterativeSparseSolver(LinearOperator linearOperator)
			: this()
		{
			this.linearOperator = linearOperator;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IterativeSparseSolver"/> class.
		/// </summary>
		protected IterativeSparseSolver()
		{
			// Only the solution test is enabled by default; the residual test must be switched on
			// by the caller.
			this.residualTest = new VectorConvergenceTest();
			this.residualTest.Enabled = false;
			this.solutionTest = new VectorConvergenceTest();
			this.ConvergenceTests.Add(this.residualTest);
			this.ConvergenceTests.Add(this.solutionTest);
		}

		/// <summary>
		/// Gets the linear operator.
		/// </summary>
		/// <value>The linear operator.</value>
		public LinearOperator LinearOperator
		{
			get { return this.linearOperator; }
		}

		/// <summary>
		/// Gets or sets the right-hand side vector.
		/// </summary>
		/// <value>The right-hand side vector.</value>
		public Vector RightHandSide
		{
			get { return this.rightHandSide; }
			set { this.rightHandSide = value; }
		}

		/// <summary>
		/// Gets or sets the initial guess.
		/// </summary>
		/// <value>The initial guess.</value>
		public Vector InitialGuess
		{
			get { return this.initialGuess; }
			set { this.initialGuess = value; }
		}

		/// <summary>
		/// Gets the current result of the algorithm.
		/// </summary>
		/// <value>The result.</value>
		public override DenseVector Result
		{
			get { return this.solution; }
		}

		/// <summary>
		/// Gets the residuals of the last completed iteration.
		/// </summary>
		/// <value>The residuals.</value>
		public DenseVector Residuals
		{
			get { return this.residuals; }
		}

		/// <summary>
		/// Gets the last correction.
		/// </summary>
		/// <value>The last correction.</value>
		public DenseVector LastCorrection
		{
			get { return this.correction; }
		}

		/// <summary>
		/// Gets the residual test.
		/// </summary>
		/// <value>The residual test.</value>
		public VectorConvergenceTest ResidualTest
		{
			get
			{
				if (this.residualTest == null)
					this.residualTest = new VectorConvergenceTest();
				return this.residualTest;
			}
		}

		/// <summary>
		/// Gets the solution test.
		/// </summary>
		/// <value>The solution test.</value>
		public VectorConvergenceTest SolutionTest
		{
			get
			{
				if (this.solutionTest == null)
					this.solutionTest = new VectorConvergenceTest();
				return this.solutionTest;
			}
		}

		/// <summary>
		/// Gets or sets the preconditioner.
		/// </summary>
		/// <value>The preconditioner.</value>
		public Preconditioner Preconditioner
		{
			get { return this.preconditioner; }
			set { this.preconditioner = value; }
		}

		/// <summary>
		/// Gets or sets the left preconditioner.
		/// </summary>
		/// <value>The left preconditioner.</value>
		public Preconditioner LeftPreconditioner
		{
			get { return this.leftPreconditioner; }
			set { this.leftPreconditioner = value; }
		}

		/// <summary>
		/// Called when the iterations are about to start.
		/// </summary>
		protected override void OnInit()
		{
			base.OnInit();

			if (this.linearOperator == null)
				throw new InvalidOperationException();
			if (this.rightHandSide == null)
				throw new InvalidOperationException();

			// Compute residual vector
			this.residuals = this.rightHandSide.ToDenseVector();

			// Initialize solution vector
			if (object.ReferenceEquals(this.initialGuess, null))
				this.solution = Vector.Create(this.linearOperator.ColumnCount);
			else
				this.solution = this.initialGuess.ToDenseVector();

			// Sets the residuals to b - A*x0 in place, since the residual vector starts as a copy
			// of the right-hand side.
			DenseVector test = this.linearOperator.AddProductToVector(
				-1, this.solution, TransposeOperation.None, 1, this.residuals);

			// Initialize correction vector
			this.correction = Vector.Create(solution.Length);
			// A large first correction stops the solution test from reporting convergence before
			// any iteration has run.
			this.correction[0] = 1e30;

			// Initialize the convergence tests
			residualTest.ErrorVector = this.residuals;
			// The residual is measured against the right-hand side, so a relative tolerance is
			// taken with respect to b.
			residualTest.ValueVector = this.RightHandSide;
			solutionTest.ErrorVector = this.correction;
			solutionTest.ValueVector = this.solution;

			// Default preconditioner
			if (this.preconditioner == null)
			{
				// When the operator is a matrix, a Jacobi preconditioner can use its diagonal; any
				// other operator gets the identity.
				Matrix matrix = this.linearOperator as Matrix;
				if (object.ReferenceEquals(matrix, null))
					this.preconditioner = new IdentityPreconditioner(
						this.linearOperator);
				else
					this.preconditioner = new JacobiPreconditioner(matrix);
			}
			// Default left preconditioner (identity matrix)
			if (this.leftPreconditioner == null)
				this.leftPreconditioner = new IdentityPreconditioner(
					this.linearOperator);
		}

		/// <summary>
		/// Called after an iteration has completed.
		/// </summary>
		protected override void Iterated()
		{
			SolutionReport<DenseVector> report = this.SolutionReport;
			report.Result = this.solution;
			// The error reported is the largest absolute component of the last correction.
			report.Error = this.correction.AbsoluteMax();
		}

		/// <summary>
		/// Solves the current system of equations.
		/// </summary>
		/// <param name="rightHandSide">The right-hand vector of the system of equations.</param>
		/// <returns>A vector containing the solution.</returns>
		public DenseVector Solve(Vector rightHandSide)
		{
			if (object.ReferenceEquals(rightHandSide, null))
				throw new ArgumentNullException("rightHandSide");
			this.RightHandSide = rightHandSide;
			return this.Solve();
		}

		/// <summary>
		/// Solves the current system of equations.
		/// </summary>
		/// <param name="rightHandSide">The right-hand vector of the system of equations.</param>
		/// <param name="initialGuess">The initial guess.</param>
		/// <returns>A vector containing the solution.</returns>
		public DenseVector Solve(Vector rightHandSide, Vector initialGuess)
		{
			if (object.ReferenceEquals(rightHandSide, null))
				throw new ArgumentNullException("rightHandSide");

			// The caller's initial guess is put back after the run, so this overload leaves
			// InitialGuess as it was.
			Vector initialGuessOriginal = this.InitialGuess;
			this.InitialGuess = initialGuess;
			this.RightHandSide = rightHandSide;

			DenseVector result = this.Solve();

			this.InitialGuess = initialGuessOriginal;
			return result;
		}

		/// <summary>
		/// Solves the current system of equations.
		/// </summary>
		/// <returns>A <see cref="DenseVector"/> containing the solution.</returns>
		public DenseVector Solve()
		{
			// The result comes from the solution field, which the iterations update in place.
			SolutionReport<DenseVector> report = this.Run();
			return this.solution;
		}
	}
}
