using System;

namespace Extreme.Mathematics
{
	/// <summary>
	/// Defines a simple convergence test.
	/// </summary>
	public class SimpleConvergenceTest : ConvergenceTest
	{
		private DoubleEvaluator errorEvaluator;
		private DoubleEvaluator valueEvaluator;
		private double value;

		/// <summary>
		/// Initializes a new instance of <see cref="SimpleConvergenceTest"/>.
		/// </summary>
		public SimpleConvergenceTest()
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="SimpleConvergenceTest"/>.
		/// </summary>
		/// <param name="errorEvaluator">A delegate which returns the value of the
		/// numeric error for the current algorithm state.</param>
		/// <param name="convergenceCriterion">The convergence criterion used in
		/// the assessment of convergence.</param>
		/// <exception cref="ArgumentNullException"><paramref name="errorEvaluator"/> is null.</exception>
		public SimpleConvergenceTest(DoubleEvaluator errorEvaluator,
			ConvergenceCriterion convergenceCriterion)
		{
			if (errorEvaluator == null)
				ThrowException.ArgumentNull("errorEvaluator");

			this.errorEvaluator = errorEvaluator;
			this.ConvergenceCriterion = convergenceCriterion;
		}

		/// <summary>
		/// Initializes a new instance of <see cref="SimpleConvergenceTest"/>.
		/// </summary>
		/// <param name="errorEvaluator">A delegate which returns the current value of the
		/// numeric error for the current algorithm state.</param>
		/// <param name="valueEvaluator">A delegate which returns the current value of the
		/// variable.</param>
		/// <param name="convergenceCriterion">The convergence criterion used in
		/// the assessment of convergence.</param>
		/// <exception cref="ArgumentNullException"><paramref name="errorEvaluator"/> or
		/// <paramref name="valueEvaluator"/> is null.</exception>
		public SimpleConvergenceTest(DoubleEvaluator errorEvaluator,
			DoubleEvaluator valueEvaluator, ConvergenceCriterion convergenceCriterion)
		{
			if (errorEvaluator == null)
				ThrowException.ArgumentNull("errorEvaluator");
			if (valueEvaluator == null)
				ThrowException.ArgumentNull("valueEvaluator");

			this.errorEvaluator = errorEvaluator;
			this.valueEvaluator = valueEvaluator;
			this.ConvergenceCriterion = convergenceCriterion;
		}

		/// <summary>
		/// Gets the value of the tested variable.
		/// </summary>
		/// <remarks>This property will be set by the <see cref="ConvergenceTest.Test"/> method if
		/// a <see cref="ValueEvaluator"/> has been set.</remarks>
		public double Value
		{
			get
			{
				return value;
			}
		}

		/// <summary>
		/// Gets or sets the error evaluator.
		/// </summary>
		/// <remarks>The error evaluator is a delegate which evaluates the error of the current
		/// iteration. The error is the difference between the value from the current
		/// iteration and the iteration immediately prior.</remarks>
		/// <exception cref="ArgumentNullException"><c>value</c> is null.</exception>
		public DoubleEvaluator ErrorEvaluator
		{
			get
			{
				return errorEvaluator;
			}
			set
			{
				// The error evaluator can never be set to null through this property. The
				// parameterless constructor still leaves it null until set.
				if (value == null)
					ThrowException.ArgumentNull("value");

				errorEvaluator = value;
			}
		}

		/// <summary>
		/// Gets or sets a method that evaluates the value of the variable that is tested.
		/// </summary>
		/// <remarks><para>If no value evaluator is set, <see cref="Value"/> will not be
		/// set by <see cref="ConvergenceTest.Test"/>.</para>
		/// <para>If a value evaluator is set, then it is used by <see cref="ConvergenceTest.Test"/>
		/// with the <see cref="ConvergenceCriterion">WithinRelativeTolerance</see>
		/// and <see cref="ConvergenceCriterion">WithinAnyTolerance</see> criteria.</para></remarks>
		public DoubleEvaluator ValueEvaluator
		{
			get
			{
				return valueEvaluator;
			}
			set
			{
				// Null is allowed. In that case Value is reported as 0 and the relative criteria
				// compare against zero.
				valueEvaluator = value;
			}
		}

		protected override AlgorithmStatus TestConvergenceCore()
		{
			// An inactive test never reports convergence.
			if (!Active)
				return AlgorithmStatus.Busy;

			// Only the magnitude is compared, so a negative error counts as its absolute value.
			error = Math.Abs(errorEvaluator());

			// NaN is checked before infinity. A failing function is reported as bad rather than
			// divergent.
			if (Double.IsNaN(error))
				return AlgorithmStatus.BadFunction;
			else if (Double.IsInfinity(error))
				return AlgorithmStatus.Divergent;

			// Value is evaluated only after the error passes the NaN and infinity checks, so Value
			// keeps the previous result on those early returns.
			value = (valueEvaluator != null) ? valueEvaluator() : 0;

			bool converged;

			switch (ConvergenceCriterion)
			{

				case ConvergenceCriterion.WithinAbsoluteTolerance:
					converged = error <= Tolerance; break;

				case ConvergenceCriterion.WithinRelativeTolerance:
					// With a zero value, the relative test requires the error to be exactly 0.
					converged = error <= Math.Abs(value) * Tolerance; break;

				case ConvergenceCriterion.WithinAnyTolerance:
					// Whichever tolerance is larger wins. For example, Tolerance 1e-8 with value
					// 1000 gives 1e-5, and with value 0.5 gives 1e-8.
					double relativeTolerance = Math.Max(Tolerance, Math.Abs(value) * Tolerance);
					converged = error <= relativeTolerance; break;

				default:
					throw Messages.InvalidPropertyException("ConvergenceCriterion");
			}

			if (converged)
				return AlgorithmStatus.Converged;

			return AlgorithmStatus.Busy;
		}
	}
}
