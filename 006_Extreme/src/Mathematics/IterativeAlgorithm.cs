namespace Extreme.Mathematics {

	using System;
	using System.Diagnostics;
	using Extreme.Mathematics.Algorithms;

	/// <summary>
	/// Represents an abstract iterative mathematical algorithm.
	/// </summary>
	[DebuggerDisplay("Iteration={IterationsNeeded}")]
	public abstract class IterativeAlgorithm {

		/// <summary>
		/// The static initializer runs the license check once for the type; the constructor checks
		/// again for each instance.
		/// </summary>
		private static bool verified = License.Verify();

		/// <summary>
		/// Value of the default relative tolerance.
		/// </summary>
		public const double DefaultTolerance = 0.00000001490116119384765625; //1.0 / (1 << 26);

		/// <summary>
		/// Value of the default convergence criterion.
		/// </summary>
		public const ConvergenceCriterion DefaultConvergenceCriterion = ConvergenceCriterion.WithinAnyTolerance;

		/// <summary>
		/// By default both tolerances are 2^-26, about 1.49e-8, the square root of 2^-52, and
		/// either one may satisfy convergence.
		/// </summary>
		ConvergenceCriterion convergenceCriterion = DefaultConvergenceCriterion;
		double relativeTolerance = DefaultTolerance;
		double absoluteTolerance = DefaultTolerance;
		int maxIterations = 8192; // 2 ^ 13
		int maxEvaluations = 8192; // 2 ^ 13

		bool throwExceptionOnFailure = false;

		object result;
		double error;

		/// <summary>
		/// These are internal so that derived classes in this assembly can set status and counters
		/// directly during a run.
		/// </summary>
		internal AlgorithmStatus status;
		internal int evaluations;
		internal int iterations;

		/// <summary>
		/// Initializes a new instance of the IterativeAlgorithm class.
		/// </summary>
		protected IterativeAlgorithm() {
			License.Verify();
		}

		/// <summary>
		/// Gets or sets a value controlling whether an exception is thrown when the convergence status is not CONVERGED.
		/// </summary>
		public bool ThrowExceptionOnFailure {
			get { return throwExceptionOnFailure; }
			set {
				throwExceptionOnFailure = value;
			}
		}


		/// <summary>
		/// Gets or sets the type of convergence criterion for the iterative algorithm.
		/// </summary>
		public ConvergenceCriterion ConvergenceCriterion {
			get { return convergenceCriterion; }
			set {
				convergenceCriterion = value;
			}
		}

		/// <summary>
		/// Gets the convergence status code from the last algorithm execution.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[Obsolete("Use the Status property instead.")]
		public IterationResultCode IterationResultCode {
			// The cast relies on IterationResultCode having the same numeric values as
			// AlgorithmStatus.
			get { return (IterationResultCode)status; }
		}

		/// <summary>
		/// Gets the convergence status code from the last algorithm execution.
		/// </summary>
		/// <value>An AlgorithmStatus value describing the returned result of the iterative algorithm execution.</value>
		public AlgorithmStatus Status {
			get { return status; }
		}

		/// <summary>
		/// Increments the number of evaluations by one.
		/// </summary>
		protected void IncrementEvaluations() {
			IncrementEvaluations(1);
		}

		/// <summary>
		/// Increments the number of evaluations by a specified amount.
		/// </summary>
		/// <param name="increment">The amount by which to increment the number of evaluations.</param>
		protected void IncrementEvaluations(int increment) {
			// The increment is not checked. A negative value lowers the count.
			this.evaluations += increment;
		}

		/// <summary>
		/// Gets the number of evaluations used by the last algorithm execution.
		/// </summary>
		public int EvaluationsNeeded {
			get { return evaluations; }
		}

		/// <summary>
		/// Gets the number of evaluations remaining before the maximum is reached.
		/// </summary>
		protected int EvaluationsRemaining {
			// This goes negative once a run has used more evaluations than the maximum.
			get { return maxEvaluations - evaluations; }
		}

		/// <summary>
		/// Gets or sets the maximum number of evaluations.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Value is zero or negative.</exception>
		/// <remarks>
		/// <para>Each algorithm usually computes the values of the funtion being analyzed in multiple evaluations.
		/// If this call is exceeded, the algorithm discontinues.</para>
		/// </remarks >
		public int MaxEvaluations {
			get {
				return maxEvaluations;
			}
			set {
				if (value <= 0) {
					ThrowException.ArgumentOutOfRange("value");
				}
				maxEvaluations = value;
			}
		}

		/// <summary>
		/// Gets the number of iterations used by the last algorithm execution.
		/// </summary>
		public int IterationsNeeded {
			get { return iterations; }
		}

		/// <summary>
		/// Gets the number of iterations remaining before the maximum is reached.
		/// </summary>
		protected int IterationsRemaining {
			get {
				// Int32.MaxValue is treated as unlimited and returned unchanged.
				if (maxIterations == Int32.MaxValue) {
					return Int32.MaxValue;
				} else {
					return maxIterations - iterations;
				}
			}
		}


		/// <summary>
		/// Gets or sets the maximum relative tolerance.
		/// </summary>
		/// <exception cref="InvalidOperationException">Value is negative.</exception>
		public double RelativeTolerance {
			get {
				return relativeTolerance;
			}
			set {
				// Zero is accepted. With the relative criterion, only an exact result then
				// converges.
				if (value < 0.0) {
					ThrowException.InvalidOperation(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.GetString("propertyNotNegative"), "RelativeTolerance"));
				}

				relativeTolerance = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum absolute tolerance.
		/// </summary>
		/// <exception cref="InvalidOperationException">Value is negative.</exception>
		public double AbsoluteTolerance {
			get {
				return absoluteTolerance;
			}
			set {
				// Zero is accepted. With the absolute criterion, only a zero error then converges.
				if (value < 0.0) {
					ThrowException.InvalidOperation(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.GetString("propertyNotNegative"), "AbsoluteTolerance"));
				}

				absoluteTolerance = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of iterations.
		/// </summary>
		/// <exception cref="InvalidOperationException">The value is lower than one.</exception>
		/// <remarks>
		/// <para>Each algorithm itself is iterative in nature. Instead of analytically computing the result,
		/// it calculates positions better and better each iteration. When convergenca is reached, the algorithm
		/// terminates. Alternatively, when the number of iterations reaches the set maximum, the algorithm also
		/// terminates.</para>
		/// </remarks>
		public int MaxIterations {
			get {
				return maxIterations;
			}
			set {
				// Zero and negative values are rejected, so any run allows at least one iteration.
				if (value < 1) { ThrowException.InvalidOperation(String.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.GetString("propertyNotNegative"), "MaxIterations")); }

				maxIterations = value;
			}
		}

		/// <summary>
		/// Gets the estimated error from the last algorithm execution.
		/// </summary>
		/// <remarks>
		/// <para>Numerical algorithms, even precise deterministic algorithms for simple functions on small datasets, always have
		/// an inherent error. Certain heuristic algorithms, such as Monte Carlo integration or simulated annealing, may rely
		/// entirely on error estimates to provide a result.</para>
		/// </remarks>
		public virtual double EstimatedError {
			get { return error; }
		}

		/// <summary>
		/// Gets the result of the computation.
		/// </summary>
		public virtual object Result {
			get { return result; }
		}

		/// <summary>
		/// Sets the properties of the IterativeAlgorithm subclass after the computation.
		/// </summary>
		/// <param name="result">The result of the computation.</param>
		/// <param name="estimatedError">The estimated error.</param>
		/// <param name="status">The convergence status code.</param>
		/// <param name="iterations">Number of iterations.</param>
		[Obsolete("Use the SetResult, SetStatus methods instead.")]
		protected void SetResultProperties(object result, double estimatedError, AlgorithmStatus status, int iterations) {
			this.result = result;
			this.error = estimatedError;
			this.status = status;
			this.iterations = iterations;
			// The fields are stored before throwing, so Result, EstimatedError and Status can
			// still be read after the exception is caught.
			if (status != AlgorithmStatus.Converged && throwExceptionOnFailure) {
				ThrowConvergenceException();
			}
		}

		/// <summary>
		/// Sets the properties of the IterativeAlgorithm subclass after the computation.
		/// </summary>
		/// <param name="result">The result of the computation.</param>
		/// <param name="estimatedError">The estimated error.</param>
		protected void SetResultProperties(object result, double estimatedError) {
			this.result = result;
			this.error = estimatedError;
			// This overload does not set status, so the caller must set it before calling.
			if (status != AlgorithmStatus.Converged && throwExceptionOnFailure) {
				ThrowConvergenceException();
			}
		}

		/// <summary>
		/// Signals the convergence status of this algorithm.
		/// </summary>
		protected virtual void ThrowConvergenceException() {
			string message;

			// Only failure statuses have a message. Any other status gets a ConvergenceException
			// without one. This method always throws, so callers must check status first.
			switch (status) {
				case AlgorithmStatus.IterationLimitExceeded:
					message = Resources.GetString("codeIterationLimitExceeded");
					break;
				case AlgorithmStatus.EvaluationLimitExceeded:
					message = Resources.GetString("codeEvaluationLimitExceeded");
					break;
				case AlgorithmStatus.BadFunction:
					message = Resources.GetString("codeBadFunction");
					break;
				case AlgorithmStatus.Divergent:
					message = Resources.GetString("codeDivergent");
					break;
				case AlgorithmStatus.RoundOffError:
					message = Resources.GetString("codeRoundOffError");
					break;
				case AlgorithmStatus.NoResult:
					message = Resources.GetString("codeNoResult");
					break;
				default:
					message = null;
					break;
			}

			if (message == null) {
				throw new ConvergenceException();
			} else {
				throw new ConvergenceException(message);
			}

		}

	}
}
