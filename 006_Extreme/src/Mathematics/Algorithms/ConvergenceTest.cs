namespace Extreme.Mathematics.Algorithms {
    /// <summary>
    /// Performs convergence tests of algorithms.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Convergence tests are performed within iterative algorithms that use a 
    /// termination criterion based on an error. The error is some appropriate 
    /// measure of the difference between successive updates of the result
    /// of the algorithm. This difference may be measured in many different 
    /// ways: Absolute, relative or some other scheme. 
    /// </para>
    /// <para>
    /// Since the error depends upon the convergence method, any convergence test
    /// provides a property for retrieving the measure after the test is run.
    /// </para>
    /// </remarks>
    [System.Diagnostics.DebuggerDisplay("Error={Error}")]
    public abstract class ConvergenceTest
    {
        /// <summary>
        /// Set only through the ConvergenceCriterion property; the base class never reads it, so it
        /// is for derived tests to interpret.
        /// </summary>
        private ConvergenceCriterion convergenceCriterion;
        /// <summary>
        /// Number of consecutive Converged results seen so far; any other result resets it to zero.
        /// </summary>
        private int currentSuccessCount;

        /// <summary>
        /// Derived classes measure the error and compare it to Tolerance here; the base class only
        /// counts consecutive successes on top of the result.
        /// </summary>
        protected abstract AlgorithmStatus TestConvergenceCore();

        /// <summary>
        /// Tests convergence.
        /// </summary>
        /// <returns>
        /// An <see cref="AlgorithmStatus"/> value indicating whether convergence
        /// has been reached or has not been reached.
        /// </returns>
        public AlgorithmStatus TestConvergence()
        {
            AlgorithmStatus status = TestConvergenceCore();

            if (status == AlgorithmStatus.Converged)
            {
                // Counts this pass; with RequiredSuccessivePasses = 3, the first two Converged
                // results are reported as Busy and the third is returned as Converged.
                currentSuccessCount++;
                if (currentSuccessCount < successCount)
                {
                    // Convergence is held back until enough passes in a row succeed, so one lucky
                    // iteration on an oscillating series does not end the algorithm.
                    return AlgorithmStatus.Busy;
                }
            }
            else
            {
                // A single non-converged pass restarts the run, so the required passes must be
                // consecutive.
                currentSuccessCount = 0;
            }



            return status;
        }

        /// <summary>
        /// Gets or sets the number of consecutive iterations in which convergence must be reached.
        /// </summary>
        /// <value>
        /// A strictly positive number indicating the number of consecutive iterations in which 
        /// convergence must be reached for the convergence test to be successful. The default
        /// value is 1.
        /// </value>
        /// <remarks>
        /// This property makes it possible to determine convergence based upon consecutive
        /// iterations that terminate at sufficient accuracy. The default value is 1, which 
        /// means that no precussor iterations are required. Larger values can reduce the risk
        /// of apparent convergence when the series jumps from one side to the other of a sought
        /// target. The larger this value is, the slower the algorithm may converge. 
        /// </remarks>
        public int RequiredSuccessivePasses
        {
            get { return successCount; }
            set
            {
                // Zero or negative would let the first Converged result pass without counting, so
                // only strictly positive values are accepted.
                if (value <= 0)
                {
                    ThrowException.ArgumentOutOfRange("value");
                }
                successCount = value;
            }
        }


        private bool active = true;

        /// <summary>
        /// Returns the error from the process.
        /// </summary>
        /// <value>The method's approximation error.</value>
        internal double error = double.NaN;
        public double Error
        {
            get { return error; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the convergence test is active.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if this convergence test is used to determine
        /// when to terminate; otherwise, <see langword="false"/>. The default 
        /// value is <see langword="true"/>.
        /// </value>
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        /// <summary>
        /// Gets or sets the convergence criterion to be used.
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
        /// The default equals 2^-26, the square root of double machine epsilon.
        /// </summary>
        double tolerance = 1.4901161193847656E-08;
        public double Tolerance
        {
            get { return tolerance; }
            set
            {
                // Zero is accepted, which demands an exact match; only negative values are
                // rejected.
                if (value < 0)
                {
                    ThrowException.InvalidOperation(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.GetString("propertyNotNegative"), "Tolerance"));
                }
                tolerance = value;
            }
        }

        private int successCount = 1;
    }
}
