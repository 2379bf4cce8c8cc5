using System;
using System.ComponentModel;
using System.Globalization;
using System.Diagnostics;

namespace Extreme.Mathematics.Algorithms
{
    /// <summary>
    /// Serves as the base class and defines the common interface
    /// for iterative algorithms with iterative result approximation.
    /// </summary>
    [DebuggerDisplay("Iteration={IterationsNeeded}")]
    public abstract class IterativeAlgorithm<T>
    {
        /// <summary>
        /// The default value for the <see cref="RelativeTolerance"/>
        /// and <see cref="AbsoluteTolerance"/> properties.
        /// </summary>
        public const double DefaultTolerance = 1.4901161193847656e-08;
        /// <summary>
        /// The default convergence criterion used by iterative algorithms.
        /// </summary>
        public const ConvergenceCriterion DefaultConvergenceCriterion =
            ConvergenceCriterion.WithinAnyTolerance;

        private bool throwExceptionOnFailure;
        private ConvergenceCriterion convergenceCriterion =
            ConvergenceCriterion.WithinAnyTolerance;
        /// <summary>
        /// Holds the last value stored through SetResultProperties. It is returned by Result even
        /// when the run did not converge.
        /// </summary>
        private T result;
        private double error;
        /// <summary>
        /// Internal so that derived algorithms can set the status directly before calling the
        /// two-argument SetResultProperties, which reads this field.
        /// </summary>
        internal AlgorithmStatus status;
        internal int evaluations;
        internal int iterations;
        private double relativeTolerance = DefaultTolerance;
        private double absoluteTolerance = DefaultTolerance;
        /// <summary>
        /// The limit is stored but not enforced here. Derived algorithms are expected to compare
        /// IterationsRemaining and EvaluationsRemaining against zero.
        /// </summary>
        private int maxIterations = 8192;
        private int maxEvaluations = 8192;

        /// <summary>
        /// Initializes a new instance of the <see cref="IterativeAlgorithm"/>
        /// class.
        /// </summary>
        protected IterativeAlgorithm()
        {
            License.Verify();
        }

        /// <summary>
        /// Gets or sets an indication whether to throw an exception
        /// if the iteration failed to converge.
        /// </summary>
        /// <value>
        /// <c>true</c> if a failure to meet convergence criteria within
        /// resource constraints (number of iterations or evaluations)
        /// results in a <see cref="ConvergenceException"/>; <c>false</c> if
        /// the algorithm simply stops when convergence fails and delivers
        /// the last value.
        /// </value>
        /// <remarks>
        /// Regardless of the value of this property, the <see cref="Status"/>
        /// property indicates the status of the last invocation of the
        /// algorithm. If an exception is thrown, the algorithm performs
        /// a complete cleanup.
        /// </remarks>
        public bool ThrowExceptionOnFailure
        {
            get { return throwExceptionOnFailure; }
            set { throwExceptionOnFailure = value; }
        }

        /// <summary>
        /// Gets or sets the convergence criterion used to determine when
        /// a result satisfies the required accuracy.
        /// </summary>
        /// <value>
        /// One of the <see cref="ConvergenceCriterion"/> values.
        /// </value>
        public ConvergenceCriterion ConvergenceCriterion
        {
            get { return convergenceCriterion; }
            set { convergenceCriterion = value; }
        }

        /// <summary>
        /// Gets an <see cref="IterationResultCode"/> value that indicates whether
        /// the iterative calculation was successful.
        /// </summary>
        /// <value>
        /// One of the <see cref="IterationResultCode"/> values. The default
        /// value is <see cref="IterationResultCode.Converged"/>.
        /// </value>
        /// <remarks>
        /// The <b>IterationResultCode</b> property provides information
        /// about the result of an iterative calculation. You can interpret
        /// the value of the property as follows: <list type="table">
        /// <listheader>
        ///   <term>Value of property</term>
        ///   <description>Meaning</description>
        /// </listheader>
        /// <item>
        ///   <term><see cref="IterationResultCode.Converged"/></term>
        ///   <description>the algorithm has converged on a result within
        ///   the required accuracy. However, it does not indicate that the result is
        ///   correct</description>
        ///</item>
        /// <item>
        ///   <term><see cref="IterationResultCode.ConvergenceInProgress "/></term>
        ///   <description>the algorithm is not yet complete and no
        ///   error occurred, or the algorithm has not been run yet</description>
        ///</item>
        /// <item>
        ///   <term><see cref="IterationResultCode.EvaluationLimitExceeded"/></term>
        ///   <description>the algorithm came within the required accuracy, but exceeded
        ///   the evaluation limit</description>
        ///</item>
        /// <item>
        ///   <term><see cref="IterationResultCode.IterationLimitExceeded"/></term>
        ///   <description>the algorithm came within the required accuracy, but exceeded
        ///   the iteration limit</description>
        ///</item>
        /// <item>
        ///   <term><see cref="IterationResultCode.Divergent"/></term>
        ///   <description>the algorithm encountered a divergent pattern in the iterative
        ///   approximation</description>
        ///</item>
        /// <item>
        ///   <term><see cref="IterationResultCode.BadFunction"/></term>
        ///   <description>the algorithm encountered an invalid result value of
        ///   the function being evaluated</description>
        ///</item>
        /// <item>
        ///   <term><see cref="IterationResultCode.RoundOffError"/></term>
        ///   <description>the algorithm could not converge due to round off errors</description>
        ///</item>
        /// </list>
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use the Status property instead.")]
        public IterationResultCode IterationResultCode
        {
            get { return (IterationResultCode) status; }
        }

        /// <summary>
        /// Gets a value indicating whether the result of the last algorithm
        /// run satisfied convergence criteria.
        /// </summary>
        /// <value>
        /// One of the <see cref="AlgorithmStatus"/> values.
        /// </value>
        public AlgorithmStatus Status
        {
            get { return status; }
        }

        /// <summary>
        /// Increments the evaluations needed counter by one.
        /// </summary>
        protected void IncrementEvaluations()
        {
            IncrementEvaluations(1);
        }

        /// <summary>
        /// Increments the evaluations needed counter by the
        /// provided increment.
        /// </summary>
        protected void IncrementEvaluations(int increment)
        {
            // No overflow or limit check is made here. Callers detect exhaustion through
            // EvaluationsRemaining, which becomes zero or negative.
            evaluations += increment;
        }

        /// <summary>
        /// Gets the number of evaluations performed by the algorithm
        /// the last time it was executed.
        /// </summary>
        public int EvaluationsNeeded
        {
            get { return evaluations; }
        }

        /// <summary>
        /// Gets the number of evaluations remaining until the evaluations limit
        /// is reached.
        /// </summary>
        /// <value>
        /// The difference between the maximum number of evaluations and the
        /// number of evaluations performed.
        /// </value>
        protected int EvaluationsRemaining
        {
            get { return maxEvaluations - evaluations; }
        }

        /// <summary>
        /// Gets or sets the maximum number of evaluations before the algorithm stops.
        /// </summary>
        /// <value>A positive integer value.</value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="value"/> is less than or equal to zero.
        /// </exception>
        public int MaxEvaluations
        {
            get { return maxEvaluations; }
            set
            {
                if (value <= 0)
                {
                    ThrowException.ArgumentOutOfRange("value");
                }
                maxEvaluations = value;
            }
        }

        /// <summary>
        /// Gets the number of iterations performed by the algorithm
        /// the last time it was executed.
        /// </summary>
        public int IterationsNeeded
        {
            get { return iterations; }
        }

        /// <summary>
        /// Gets the number of iterations remaining until the iterations limit
        /// is reached.
        /// </summary>
        /// <value>
        /// The difference between the maximum number of iterations and the
        /// number of iterations performed.
        /// </value>
        protected int IterationsRemaining
        {
            get
            {
                // int.MaxValue means no limit, so the full value is returned rather than a
                // shrinking difference.
                if (maxIterations != int.MaxValue)
                {
                    return maxIterations - iterations;
                }
                else
                {
                    return int.MaxValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets the relative tolerance used to decide convergence.
        /// </summary>
        /// <value>The default value is <see cref="DefaultTolerance"/>.</value>
        /// <exception cref="InvalidOperationException">
        /// <paramref name="value"/> is negative.
        /// </exception>
        public double RelativeTolerance
        {
            get { return relativeTolerance; }
            set
            {
                if (value < 0)
                {
                    ThrowException.InvalidOperation(string.Format(
                        CultureInfo.CurrentCulture, Resources.GetString("propertyNotNegative"),
                        "RelativeTolerance"));
                }
                relativeTolerance = value;
            }
        }

        /// <summary>
        /// Gets or sets the absolute tolerance used to decide convergence.
        /// </summary>
        /// <value>
        /// The default value is <see cref="DefaultTolerance"/>.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// <paramref name="value"/> is negative.
        /// </exception>
        public double AbsoluteTolerance
        {
            get { return absoluteTolerance; }
            set
            {
                if (value < 0)
                {
                    ThrowException.InvalidOperation(string.Format(
                        CultureInfo.CurrentCulture, Resources.GetString("propertyNotNegative"),
                        "AbsoluteTolerance"));
                }
                absoluteTolerance = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of iterations allowed for
        /// convergence.
        /// </summary>
        /// <value>
        /// The default value is 8192.
        /// </value>
        /// <exception cref="InvalidOperationException">
        /// <paramref name="value"/> is not positive.
        /// </exception>
        public int MaxIterations
        {
            get { return maxIterations; }
            set
            {
                // Zero is rejected as well as negative values, so at least one iteration is always
                // allowed.
                if (value < 1)
                {
                    // The message resource used here is the same one used for the non-negative
                    // checks above.
                    ThrowException.InvalidOperation(string.Format(
                        CultureInfo.CurrentCulture, Resources.GetString("propertyNotNegative"),
                        "MaxIterations"));
                }
                maxIterations = value;
            }
        }

        /// <summary>
        /// Gets the estimated error in the approximation result.
        /// </summary>
        /// <value>
        /// The estimated error. This value is specific to the type
        /// of approximation being performed.
        /// </value>
        public virtual double EstimatedError
        {
            get { return error; }
        }

        /// <summary>
        /// Gets the result in the last solver computation.
        /// </summary>
        /// <value>
        /// The last result produced by the algorithm.
        /// </value>
        /// <remarks>
        /// Unless another exception has occurred, this property always
        /// returns a value.
        /// </remarks>
        /// <exception cref="ConvergenceException">
        /// The algorithm did not converge, evaluation or iteration
        /// limits were exceeded, or a catastrophic error occurred. This
        /// only happens if <see cref="ThrowExceptionOnFailure"/> is true.
        /// Check the <see cref="Status"/> property to tell what happened.
        /// </exception>
        public virtual T Result
        {
            get { return result; }
        }

        [Obsolete("Use the SetResult, SetStatus methods instead.")]
        
        protected void SetResultProperties(T result, double estimatedError, 
            AlgorithmStatus status, int iterations)
        {
            this.result = result;
            this.error = estimatedError;
            this.status = status;
            this.iterations = iterations;
            // The fields are assigned before the check so that Result, Status and EstimatedError
            // still describe the failed run after the exception is thrown.
            if (status != AlgorithmStatus.Converged &&
                throwExceptionOnFailure)
            {
                ThrowConvergenceException();
            }
        }

        /// <summary>
        /// Sets the result and error properties.
        /// </summary>
        /// <param name="result">The result value.</param>
        /// <param name="estimatedError">The estimated error.</param>
        protected void SetResultProperties(T result, double estimatedError)
        {
            this.result = result;
            this.error = estimatedError;
            // The status is not set here, so the caller must store it in the status field first.
            // Otherwise the outcome of the previous run decides whether an exception is thrown.
            if (status != AlgorithmStatus.Converged &&
                throwExceptionOnFailure)
            {
                ThrowConvergenceException();
            }
        }

        /// <summary>
        /// Throws an exception for non-convergence. A derived class can
        /// override this method to customize the exception.
        /// </summary>
        /// <remarks>
        /// <para>If you override this method, ensure that it always throws an exception
        /// unless the values indicate convergence.
        /// </para>
        /// </remarks>
        protected virtual void ThrowConvergenceException()
        {
            string message;
            switch (status)
            {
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
                // For statuses with no dedicated message, including Converged, an exception
                // without a message is still thrown.
                default:
                    message = null;
                    break;
            }

            if (message == null)
            {
                throw new ConvergenceException();
            }
            throw new ConvergenceException(message);
        }

        /// <summary>
        /// Runs the license check once, when the type is first used, in addition to the check in
        /// each constructor.
        /// </summary>
        static bool verified = License.Verify();
    }
}
