using System;

namespace Extreme.Mathematics.Algorithms
{
  /// <summary>
  /// Represents a simple convergence test with a numerical value or vector of such values as an error measure.
  /// </summary>
  public class SimpleConvergenceTest : SimpleConvergenceTest<double>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleConvergenceTest"/> class.
    /// </summary>
    public SimpleConvergenceTest() { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleConvergenceTest"/> class with
    /// the given error evaluator.
    /// </summary>
    /// <param name="errorEvaluator">
    /// A <see cref="Func&lt;TError&gt;"/> object that can evaluate the error.
    /// </param>
    /// <param name="convergenceCriterion">
    /// A <see cref="ConvergenceCriterion"/> indicating a method for testing convergence.
    /// </param>
    public SimpleConvergenceTest(Func<double> errorEvaluator, ConvergenceCriterion convergenceCriterion) 
      : base(errorEvaluator, convergenceCriterion)
    { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleConvergenceTest"/> class with
    /// the given error evaluator and value evaluator.
    /// </summary>
    /// <param name="errorEvaluator">
    /// A <see cref="Func&lt;TError&gt;"/> object that can evaluate the error.
    /// </param>
    /// <param name="valueEvaluator">
    /// A <see cref="Func&lt;T&gt;"/> object that can evaluate the result whose convergence is being tested.
    /// </param>
    /// <param name="convergenceCriterion">
    /// A <see cref="ConvergenceCriterion"/> indicating a method for testing convergence.
    /// </param>
    public SimpleConvergenceTest(Func<double> errorEvaluator, Func<double> valueEvaluator, ConvergenceCriterion convergenceCriterion) : base(errorEvaluator, valueEvaluator, convergenceCriterion)
    { }
  }
}
