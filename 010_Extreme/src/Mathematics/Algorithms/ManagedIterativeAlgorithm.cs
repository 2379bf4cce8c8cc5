using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Extreme.Mathematics.Algorithms
{
  /// <summary>
  /// Provides base functionality for an iterative algorithm.
  /// </summary>
  /// <typeparam name="T">
  /// The type of the result of the algorithm.
  /// </typeparam>
  /// <typeparam name="TError">
  /// The type of the estimated error of the algorithm.
  /// </typeparam>
  /// <remarks>
  /// <para>This class implements an iterative algorithm whose convergence is
  ///   tested every iteration.</para>
  /// <para>Convergence criteria can be specified by assigning one or more convergence tests to the 
  ///   <see cref="ConvergenceTests"/> collection.</para>
  /// <para>Derived classes must implement the 
  ///   <see cref="ManagedIterativeAlgorithm{T, TError}.Iterate"/> method, in which 
  ///   one iteration of the algorithm is performed, the <see cref="SolutionReport"/> 
  ///   is updated with the result of the iteration and the remaining error.</para>
  /// <para>The <see cref="Run(ParallelOptions)"/> protected
  ///   method becomes available which starts the algorithm and performs iterations until
  ///   the algorithm converges or is determined to have failed.</para>
  /// </remarks>
  [System.Diagnostics.DebuggerDisplay("Iteration={IterationsNeeded}, Error={EstimatedError}")]
  public abstract class ManagedIterativeAlgorithm<T, TError> : IParallelized
  {
    ConvergenceTestCollection<TError> convergenceTests;
    int minIterations;
    bool throwOnFailure = false;
    int maxIterations = 8192;
    int maxEvaluations = int.MaxValue;
    SolutionReport<T, TError> solutionReport;

    /// <summary>
    /// Default convergence criterion.
    /// </summary>
    public const ConvergenceCriterion DefaultConvergenceCriterion =
      ConvergenceCriterion.WithinAnyTolerance;

    /// <summary>
    /// Default tolerance.
    /// </summary>
    public const double DefaultTolerance = 1.4901161193847656e-08;

    int maxDegreeOfParallelism = -1;
    ParallelOptions paralleloptions;

    /// <summary>
    /// Defines an iterative step.
    /// </summary>
    /// <remarks>This method needs to be implemented by derived classes.</remarks>
    protected abstract void Iterate();

    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="ManagedIterativeAlgorithm&lt;T, TError&gt;"/> class.
    /// </summary>
    protected ManagedIterativeAlgorithm()
    {
      convergenceTests = new ConvergenceTestCollection<TError>();

      // Validate license
      License.V();
    }

    /// <summary>
    /// Restarts the algorithm, removing all counters and status flags.
    /// </summary>
    /// <remarks>
    /// <para>This method restarts the algorithm, removing all counters and status 
    ///   flags such as <see cref="ManagedIterativeAlgorithm{T, TError}.IterationsNeeded"/>
    ///   and <see cref="ManagedIterativeAlgorithm{T, TError}.Status"/>.</para>
    /// </remarks>
    protected void Restart()
    {
      // Creates a new report, so counters and status from any earlier run are dropped and not
      // carried over.
      solutionReport = CreateSolutionReport();
      ResetEvaluations();
    }

    /// <summary>
    /// Resets the evaluation counter of the <see cref="SolutionReport"/> object to 0.
    /// </summary>
    protected void ResetEvaluations()
    {
      SolutionReport.EvaluationsNeeded = 0;
    }

    /// <summary>
    /// Increments the evaluations counter of the <see cref="SolutionReport"/> object by 1.
    /// </summary>
    protected void IncrementEvaluations()
    {
      IncrementEvaluations(1);
    }

    /// <summary>
    /// Increments the evaluations counter of the <see cref="SolutionReport"/> 
    /// object by a given value.
    /// </summary>
    /// <param name="increment">
    /// The amount by which the evaluation counter should be increased.
    /// </param>
    protected void IncrementEvaluations(int increment)
    {
      // This increment is not atomic; use ThreadSafeIncrementEvaluations when evaluations happen
      // on several threads. It reads the field directly, so it requires a report to exist first,
      // as Run guarantees.
      solutionReport.EvaluationsNeeded += increment;
    }

    /// <summary>
    /// Atomically increments the evaluations counter of the <see cref="SolutionReport"/> 
    /// object by 1.
    /// </summary>
    protected void ThreadSafeIncrementEvaluations()
    {
      solutionReport.AddEvaluations(1);
    }

    /// <summary>
    /// Atomically increments the evaluations counter of the <see cref="SolutionReport"/> 
    /// object by a given value.
    /// </summary>
    /// <param name="increment">
    /// The amount by which the evaluation counter should be increased.
    /// </param>
    protected void ThreadSafeIncrementEvaluations(int increment)
    {
      solutionReport.AddEvaluations(increment);
    }

    #region Public methods and properties

    /// <summary>
    /// Gets and sets a value indicating whether an exception should be thrown when the algorithm 
    /// fails to converge. The type of the expection depends on the <c>AlgorithmStatus</c> of the 
    /// algorithm.
    /// </summary>
    public bool ThrowExceptionOnFailure
    {
      get { return throwOnFailure; }
      set { throwOnFailure = value; }
    }

    /// <summary>
    /// Gets an <c>AlgorithmStatus</c> object indicating the status of the iterative algorithm.
    /// </summary>
    /// <remarks>
    /// <para>This property may take on the following values: 
    ///   <c>Busy</c>, <c>Converged</c>, 
    ///   <c>IterationLimitExceeded</c>, or <c>DivergenceDetected</c>.</para>
    /// </remarks>
    public AlgorithmStatus Status
    {
      get { return SolutionReport.Status; }
      internal set { SolutionReport.Status = value; }
    }

    /// <summary>
    /// Gets the number of evaluations needed.
    /// </summary>
    /// <remarks>
    /// Number of times that the (objective) function has been evaluated.
    /// </remarks>
    public int EvaluationsNeeded
    {
      get { return SolutionReport.EvaluationsNeeded; }
    }

    /// <summary>
    /// Gets the remaining number of evaluations allowed.
    /// </summary>
    /// <remarks>
    /// Number of times that the (objective) function may be evaluated before the limit is reached.
    /// </remarks>
    protected int EvaluationsRemaining
    {
      get
      {
        // int.MaxValue means no limit and is returned unchanged, so callers can compare against it
        // without the subtraction being meaningful.
        if (maxEvaluations != int.MaxValue)
          return maxEvaluations - SolutionReport.EvaluationsNeeded;
        else
          return int.MaxValue;
      }
    }

    /// <summary>
    /// Gets and sets the maximum number of evaluations allowed.
    /// </summary>
    public int MaxEvaluations
    {
      get { return maxEvaluations; }
      set
      {
        // 0 is accepted and stops Run before the first Iterate.
        if (value < 0) throw new ArgumentOutOfRangeException("value");
        maxEvaluations = value;
      }
    }

    /// <summary>
    /// Gets the number of iterations needed to obtain the result.
    /// </summary>
    public int IterationsNeeded
    {
      get { return SolutionReport.IterationsNeeded; }
    }

    /// <summary>
    /// Gets the remaining number of iterations allowed.
    /// </summary>
    protected int IterationsRemaining
    {
      get
      {
        // Same no-limit rule as EvaluationsRemaining. With a finite limit the value can be 0 but
        // not negative during Run, because the loop stops at MaxIterations.
        if (maxIterations != int.MaxValue)
          return maxIterations - IterationsNeeded;
        else
          return int.MaxValue;
      }
    }

    /// <summary>
    /// Gets or sets the maximum number of iterations allowed.
    /// </summary>
    public int MaxIterations
    {
      get { return maxIterations; }
      set
      {
        // Zero and negative values are rejected, so every run allows at least one step unless the
        // evaluation limit or cancellation stops it first.
        if (value < 1)
          throw new InvalidOperationException(
            String.Format(
              CultureInfo.CurrentCulture,
              Strings.PropertyNotNegative,
              "MaxIterations"));
        maxIterations = value;
      }
    }

    /// <summary>
    /// Gets an object indicating the error estimate after the iterations have finished.
    /// </summary>
    public virtual TError EstimatedError
    {
      get { return SolutionReport.Error; }
    }

    /// <summary>
    /// Gets an object containing the result of the iterations.
    /// </summary>
    public virtual T Result
    {
      get { return SolutionReport.Result; }
    }

    /// <summary>
    /// Gets an object containing the algorithm state and result.
    /// </summary>
    public virtual SolutionReport<T, TError> SolutionReport
    {
      get
      {
        // CompareExchange publishes only the first report created when several threads race, so
        // all callers see the same instance; the losing thread's report is discarded.
        if (solutionReport == null)
          Interlocked.CompareExchange(ref solutionReport, CreateSolutionReport(), null);

        return solutionReport;
      }
    }

    /// <summary>
    /// Gets a collection of objects implementing convergence tests.
    /// </summary>
    public ConvergenceTestCollection<TError> ConvergenceTests
    {
      get { return convergenceTests; }
    }

    /// <summary>
    /// Gets and sets a value indicating the minimum number of iterations that will be carried out.
    /// </summary>
    /// <remarks>
    /// This property can be used to increase robustness of an iterative algorithm by forcing
    /// a number of iterations to be carried out.
    /// </remarks>
    public int MinIterations
    {
      get { return minIterations; }
      set { minIterations = value; }
    }
    #endregion

    #region Convenience methods
    /// <summary>
    /// Sets the <see cref="SolutionReport"/> with the data provided.
    /// </summary>
    /// <param name="result">
    /// An object containing the result of the operation.
    /// </param>
    /// <param name="estimatedError">
    /// The estimated error of the result.
    /// </param>
    /// <param name="status">
    /// One of the <c>AlgorithmStatus</c> values.
    /// </param>
    /// <param name="iterations">
    /// The number of iterations needed.
    /// </param>
    /// <remarks>
    /// <para>This is a convenience method for use by derived classes.</para>
    /// <para>This method also throws convergence exceptions based upon the value
    ///   of the <see cref="ThrowExceptionOnFailure"/> property and the given
    ///   status value.</para>
    /// </remarks>
    protected void SetResult(T result, TError estimatedError,
      AlgorithmStatus status, int iterations)
    {
      solutionReport.Result = result;
      solutionReport.Error = estimatedError;
      solutionReport.Status = status;
      solutionReport.IterationsNeeded = iterations;

      // Throws only for final failure statuses. Reporting Busy or Converged never throws, even
      // with ThrowExceptionOnFailure set.
      if (status != AlgorithmStatus.Converged &&
          status != AlgorithmStatus.Busy &&
          throwOnFailure)
        ThrowConvergenceException();
    }

    /// <summary>
    /// Sets the result and estimated error in the <see cref="SolutionReport"/>.
    /// </summary>
    /// <param name="result">
    /// An object containing the result of the operation.
    /// </param>
    /// <param name="estimatedError">
    /// The estimated error of the result.
    /// </param>
    protected void ReportResult(T result, TError estimatedError)
    {
      solutionReport.Result = result;
      solutionReport.Error = estimatedError;
    }

    /// <summary>
    /// Sets the <see cref="SolutionReport"/> indicating failure.
    /// </summary>
    /// <param name="result">
    /// An object containing the result of the operation.
    /// </param>
    /// <param name="estimatedError">
    /// The estimated error of the result.
    /// </param>
    /// <param name="status">
    /// One of the <c>AlgorithmStatus</c> values.
    /// </param>
    protected void ReportFailure(T result, TError estimatedError, AlgorithmStatus status)
    {
      ReportResult(result, estimatedError);

      solutionReport.Status = status;

      // Throwing here leaves Run without calling Iterated or OnFailure.
      if (throwOnFailure) ThrowConvergenceException();
    }

    /// <summary>
    /// Sets the <see cref="SolutionReport"/> indicating success.
    /// </summary>
    /// <param name="result">
    /// An object containing the result of the operation.
    /// </param>
    /// <param name="estimatedError">
    /// The estimated error of the result.
    /// </param>
    protected void ReportSuccess(T result, TError estimatedError)
    {
      ReportResult(result, estimatedError);

      solutionReport.Status = AlgorithmStatus.Converged;
    }

    /// <summary>
    /// Invokes the algorithm helper class to create an exception corresponding to the failure or 
    /// success status in the <see cref="SolutionReport"/>.
    /// </summary>
    protected virtual void ThrowConvergenceException()
    {
      // Throws whatever the helper builds for the current status, so the exception type follows
      // Status and is not always ConvergenceException.
      throw AlgorithmHelper.ConvergenceException(solutionReport.Status);
    }
    #endregion

    #region Virtual events

    /// <summary>
    /// Invoked before the first iteration.
    /// </summary>
    protected virtual void OnInit() { }

    /// <summary>
    /// Invoked after an iteration.
    /// </summary>
    protected virtual void Iterated() { }

    /// <summary>
    /// Invoked after sucessful convergence.
    /// </summary>
    protected virtual void OnConvergence() { }

    /// <summary>
    /// Invoked after a failure of the algorithm to converge.
    /// </summary>
    protected virtual void OnFailure() { }

    /// <summary>
    /// Tests convergence of the result.
    /// </summary>
    protected virtual AlgorithmStatus TestConvergence()
    {
      // A status already set by Iterate, for example through ReportSuccess or ReportFailure, takes
      // precedence over the convergence tests and ends the loop.
      if (SolutionReport != null && SolutionReport.Status != AlgorithmStatus.Busy)
        return SolutionReport.Status;
      else
        return convergenceTests.TestConvergence();
    }

    /// <summary>
    /// Creates a new solution output object.
    /// </summary>
    /// <returns>
    /// The newly created output object.
    /// </returns>
    protected virtual SolutionReport<T, TError> CreateSolutionReport()
    {
      return new SolutionReport<T, TError>();
    }
    #endregion

    /// <summary>
    /// Runs the iterative algorithm until convergence or failure.
    /// </summary>
    /// <returns>
    /// A <see cref="SolutionReport"/> object.
    /// </returns>
    protected SolutionReport<T, TError> Run()
    {
      return Run(null);
    }

    /// <summary>
    /// Runs the iterative algorithm until convergence or failure using the given 
    /// <see cref="ParallelOptions"/> configuration.
    /// </summary>
    /// <param name="parallelOptions">
    /// The options to be used by the algorithm.
    /// </param>
    /// <returns>
    /// A <see cref="SolutionReport"/> object.
    /// </returns>
    protected SolutionReport<T, TError> Run(ParallelOptions parallelOptions)
    {
      // Resolves the options once per run from MaxDegreeOfParallelism and the caller's options;
      // Iterate and the cancellation check both read this field, so it must be set before OnInit.
      paralleloptions = ParallelHelper.GetOptions(maxDegreeOfParallelism, parallelOptions);
      
      // Replaces the report with a fresh one, so a report returned by an earlier Run keeps its
      // values while this run writes to a new object.
      Restart();
      
      // Busy must be set before the loop, because TestConvergence returns any non-Busy status
      // unchanged and a stale Converged or failure status would end the run immediately.
      SolutionReport.Status = AlgorithmStatus.Busy;
      SolutionReport.IterationsNeeded = 0;
      SolutionReport.EvaluationsNeeded = 0;

      // One time setup code can be placed here in the derived class.
      OnInit();

      // Iterate until maximum is reached or convergence
      while (SolutionReport.IterationsNeeded < minIterations || 
        (SolutionReport.Status = TestConvergence()) == AlgorithmStatus.Busy)
      {
        // Check number of evaluations so far
        if (SolutionReport.EvaluationsNeeded >= MaxEvaluations)
        {
          SolutionReport.Status = AlgorithmStatus.EvaluationLimitExceeded;
          break;
        }

        // Check number of iterations so far
        if (SolutionReport.IterationsNeeded >= MaxIterations)
        {
          SolutionReport.Status = AlgorithmStatus.IterationLimitExceeded;
          break;
        }

        // Check for cancellation request
        if (paralleloptions != null && paralleloptions.CancellationToken.IsCancellationRequested)
          break;

        // Perform a step of the iteration and increment step counter
        Iterate();
        SolutionReport.IterationsNeeded++;
      }

      // Clean-up code can be placed here in the derived class.
      Iterated();

      // Every status other than Converged, including Busy after cancellation, is treated as
      // failure here. SetResult instead excludes Busy from its throw condition.
      if (SolutionReport.Status == AlgorithmStatus.Converged)
      {
        OnConvergence();
      }
      else
      {
        OnFailure();
        if (ThrowExceptionOnFailure) ThrowConvergenceException();
      }

      return SolutionReport;

    }

    internal static InvalidOperationException CreateErrorNoInitialGuess()
    {
      return new InvalidOperationException(Strings.SolveNoInitialGuess);
    }

    internal static InvalidOperationException CreateErrorInvalidInitialGuess(Exception e)
    {
      return new InvalidOperationException(Strings.SolveInvalidInitialGuess, e);
    }

    /// <summary>
    /// Gets or sets the maximum 
    /// degree of parallelism used by the algorithm.
    /// </summary>
    /// <value>
    /// The maximum degree of parallelism, or <c>-1</c>
    /// if no maximum is set.
    /// </value>
    public int MaxDegreeOfParallelism
    {
      get { return maxDegreeOfParallelism; }
      set
      {
        // Only -1 (no limit) or a positive value is allowed, matching the range
        // ParallelOptions.MaxDegreeOfParallelism accepts.
        if (value == 0 || value < -1)
          throw new ArgumentOutOfRangeException("value");

        maxDegreeOfParallelism = value;
      }
    }

    /// <summary>
    /// Gets the parallel options currently in use.
    /// </summary>
    protected ParallelOptions ParallelOptions
    {
      get { return paralleloptions; }
    }
    /// <summary>
    /// Gets a value indicating whether the algorithm uses the shared parallelism
    /// configuration. 
    /// </summary>
    /// <value>
    /// <c>true</c> if the algorithm uses the shared parallelism configuration,
    /// <c>false</c> otherwise.
    /// </value>
    /// <remarks>
    /// The shared parallelism configuration enables configuring
    /// parallelism for all algorithms in the library at once.
    /// </remarks>
    public bool HasSharedDegreeOfParallelism
    {
      // Always false; this algorithm uses only its own MaxDegreeOfParallelism.
      get { return false; }
    }
  }
}
