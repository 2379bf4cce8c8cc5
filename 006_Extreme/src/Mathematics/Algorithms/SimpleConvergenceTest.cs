namespace Extreme.Mathematics.Algorithms
{
    using System;

    /// <summary>
    /// Represents a simple convergence test that uses double precision
    /// values.
    /// </summary>
    public class SimpleConvergenceTest : SimpleConvergenceTest<double>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleConvergenceTest"/>
        /// class.
        /// </summary>
        public SimpleConvergenceTest()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleConvergenceTest"/>
        /// class.
        /// </summary>
        /// <param name="errorEvaluator">
        /// The method that evaluates the solution error.
        /// </param>
        /// <param name="convergenceCriterion">
        /// The convergence criterion.
        /// </param>
        public SimpleConvergenceTest(Func<double> errorEvaluator, ConvergenceCriterion convergenceCriterion)
            : base(errorEvaluator, convergenceCriterion)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleConvergenceTest"/>
        /// class.
        /// </summary>
        /// <param name="errorEvaluator">
        /// The method that evaluates the solution error.
        /// </param>
        /// <param name="valueEvaluator">
        /// The method that evaluates the solution value.
        /// </param>
        /// <param name="convergenceCriterion">
        /// The convergence criterion.
        /// </param>
        public SimpleConvergenceTest(Func<double> errorEvaluator, Func<double> valueEvaluator, ConvergenceCriterion convergenceCriterion)
            : base(errorEvaluator, valueEvaluator, convergenceCriterion)
        {
        }
    }
}
