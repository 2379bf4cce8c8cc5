using System;

namespace Extreme.Mathematics {
	/// <summary>
	/// Represents an algorithm termination test that
	/// examines a vector value.
	/// </summary>
	public class VectorConvergenceTest : SimpleConvergenceTest {
		Extreme.Mathematics.LinearAlgebra.Vector errorVector;
		Extreme.Mathematics.LinearAlgebra.Vector valueVector;
		VectorConvergenceNorm norm;
		VectorConvergenceErrorMeasure errorMeasure;

		static DoubleEvaluator GetEvaluator(Extreme.Mathematics.LinearAlgebra.Vector vector, VectorConvergenceNorm norm) {
			switch (norm) {
				case VectorConvergenceNorm.EuclidianNorm:
					return new DoubleEvaluator(vector.Norm);
				case VectorConvergenceNorm.Maximum:
					return new DoubleEvaluator(vector.AbsoluteMax);
				case VectorConvergenceNorm.SumOfAbsoluteValues:
					return new DoubleEvaluator(vector.OneNorm);
				default:
					ThrowException.ArgumentOutOfRange("norm");
					return null;
			}
		}

		double ComponentwiseAbsoluteError() {
			// The absolute measure is the chosen norm of the raw error vector.
			return ErrorEvaluator();
		}

		double ComponentwiseRelativeError() {
			// Reads valueVector at every index of errorVector, so valueVector must be set and at
			// least as long. An empty error vector gives 0, which counts as converged.
			double error = 0;
			switch (norm) {
				case VectorConvergenceNorm.EuclidianNorm:
					for (int i = 0; i < errorVector.Length; i++) {
						double eps = errorVector[i];
						double vec = valueVector[i];

						// A zero value component leaves its error absolute instead of dividing by
						// zero, so a zero value never by itself yields NaN or infinity.
						if (vec != 0) {
							eps /= vec;
						}
						error += eps * eps;
					}
					error = Math.Sqrt(error);
					break;
				case VectorConvergenceNorm.Maximum:
					for (int i = 0; i < errorVector.Length; i++) {
						double eps = errorVector[i];
						double vec = valueVector[i];

						if (vec != 0) {
							eps /= vec;
						}
						// Starting at 0 is sound because only absolute values are compared.
						error = Math.Max(error, Math.Abs(eps));
					}
					break;
				case VectorConvergenceNorm.SumOfAbsoluteValues:
					for (int i = 0; i < errorVector.Length; i++) {
						double eps = errorVector[i];
						double vec = valueVector[i];

						if (vec != 0) {
							eps /= vec;
						}
						error += Math.Abs(eps);
					}
					break;
			}
			return error;
		}

		double ComponentwiseAnyError() {
			double error = 0;
			switch (norm) {
				case VectorConvergenceNorm.EuclidianNorm:
					for (int i = 0; i < errorVector.Length; i++) {
						// Each component is scaled by the larger of 1 and its value's magnitude,
						// so small values are compared absolutely and large ones relatively. For
						// example, an error of 0.01 stays 0.01 at value 0.5 but becomes 0.00005 at
						// value 200.
						double eps = errorVector[i] / Math.Max(1, Math.Abs(valueVector[i]));
						error += eps * eps;
					}
					error = Math.Sqrt(error);
					break;
				case VectorConvergenceNorm.Maximum:
					for (int i = 0; i < errorVector.Length; i++) {
						double eps = errorVector[i] / Math.Max(1, Math.Abs(valueVector[i]));
						error = Math.Max(error, Math.Abs(eps));
					}
					break;
				case VectorConvergenceNorm.SumOfAbsoluteValues:
					for (int i = 0; i < errorVector.Length; i++) {
						double eps = errorVector[i] / Math.Max(1, Math.Abs(valueVector[i]));
						error += Math.Abs(eps);
					}
					break;
			}
			return error;
		}

		/// <summary>
		/// Initializes a new instance of the <b>VectorConvergenceTest</b> class.
		/// </summary>
		public VectorConvergenceTest() {
		}

		/// <summary>
		/// Initializes a new instance of the <b>VectorConvergenceTest</b> class
		/// with the specified vector, tolerance and norm.
		/// </summary>
		/// <param name="vector">
		/// The vector used to evaluate convergence.
		/// </param>
		/// <param name="tolerance">
		/// The tolerance to test for.
		/// </param>
		/// <param name="norm">
		/// The norm to use.
		/// </param>
		public VectorConvergenceTest(Extreme.Mathematics.LinearAlgebra.Vector vector, double tolerance, VectorConvergenceNorm norm) {
			errorVector = vector;
			// The delegate is bound to this vector instance, so later changes to its elements are
			// seen, but a new vector must go through ErrorVector.
			ErrorEvaluator = GetEvaluator(vector, norm);
			Tolerance = tolerance;
			this.norm = norm;
		}

		/// <summary>
		/// Initializes a new instance of the <b>VectorConvergenceTest</b> class
		/// with the specified vector and tolerance.
		/// </summary>
		/// <param name="vector">
		/// The vector used to evaluate convergence.
		/// </param>
		/// <param name="tolerance">
		/// The tolerance to test for.
		/// </param>
		public VectorConvergenceTest(Extreme.Mathematics.LinearAlgebra.Vector vector, double tolerance)
			: this(vector, tolerance, VectorConvergenceNorm.EuclidianNorm) {
		}

		/// <summary>
		/// Initializes a new instance of the <b>VectorConvergenceTest</b> class
		/// with the specified vector.
		/// </summary>
		/// <param name="vector">
		/// The vector used to evaluate convergence.
		/// </param>
		/// <remarks>
		/// <p>
		/// The initial tolerance for the convergence test is 1.49E-08.
		/// </p>
		/// </remarks>
		public VectorConvergenceTest(Extreme.Mathematics.LinearAlgebra.Vector vector)
			: this(vector, 1.4901161193847656E-08, VectorConvergenceNorm.EuclidianNorm) {
		}

		/// <summary>
		/// Gets or sets the norm that is used to calculate a single error value.
		/// </summary>
		/// <value>
		/// A <see cref="VectorConvergenceNorm"/> value that specifies the norm to use for calculating
		/// a single error value. Possible values are:
		/// <list type="table">
		/// <listheader>
		/// <term>Name</term>
		/// <description>Description</description>
		/// </listheader>
		/// <item>
		/// <term>VectorConvergenceNorm.EuclidianNorm</term>
		/// <description>
		/// Euclidian norm. The error is calculated as
		/// the square root of the sum of the square values
		/// of the elements. This is the default.
		/// </description>
		/// </item>
		/// <item>
		/// <term>VectorConvergenceNorm.Maximum</term>
		/// <description>
		/// Maximum norm. The error is the maximum of the
		/// absolute values of the elements in the <see cref="VectorConvergenceTest.ErrorVector"/>.
		/// </description>
		/// </item>
		/// <item>
		/// <term>VectorConvergenceNorm.SumOfAbsoluteValues</term>
		/// <description>
		/// Sum of absolute values norm. The error is the sum
		/// of the absolute values of the elements in the <see cref="VectorConvergenceTest.ErrorVector"/>.
		/// </description>
		/// </item>
		/// </list>
		/// </value>
		public VectorConvergenceNorm Norm {
			get {
				return norm;
			}
			set {
				norm = value;
				if (errorVector != null) {
					ErrorEvaluator = GetEvaluator(errorVector, norm);
				}
			}
		}

		/// <summary>
		/// Gets or sets the vector to test.
		/// </summary>
		/// <value>
		/// The vector to test.
		/// </value>
		/// <remarks>
		/// <p>
		/// When specifying convergence tests for algebraic systems of equations, you can use an
		/// error vector to calculate a scalar error value. This error
		/// value can then be calculated with different norms, which gives
		/// a scalar that is useful for convergence tests.
		/// </p>
		/// </remarks>
		public Extreme.Mathematics.LinearAlgebra.Vector ErrorVector {
			get {
				return errorVector;
			}
			set {
				errorVector = value;
				ErrorEvaluator = GetEvaluator(errorVector, norm);
			}
		}

		public Extreme.Mathematics.LinearAlgebra.Vector ValueVector {
			get {
				return valueVector;
			}
			set {
				valueVector = value;
				if (valueVector != null) {
					ValueEvaluator = GetEvaluator(valueVector, norm);
				}
			}
		}

		public VectorConvergenceErrorMeasure ErrorMeasure {
			get {
				return errorMeasure;
			}
			set {
				errorMeasure = value;
			}
		}

		protected override AlgorithmStatus TestConvergenceCore() {
			// Default defers to the base test; the other measures compute the error one component
			// at a time.
			if (errorMeasure == VectorConvergenceErrorMeasure.Default) {
				return base.TestConvergenceCore();
			}

			// An inactive test only ever reports Busy, never Converged.
			if (!Active) {
				return AlgorithmStatus.Busy;
			}

			switch (ConvergenceCriterion) {
				case ConvergenceCriterion.WithinAbsoluteTolerance:
					error = ComponentwiseAbsoluteError();
					break;
				case ConvergenceCriterion.WithinRelativeTolerance:
					error = ComponentwiseRelativeError();
					break;
				case ConvergenceCriterion.WithinAnyTolerance:
					error = ComponentwiseAnyError();
					break;
				default:
					// Only these three criteria have a componentwise form.
					throw Messages.InvalidPropertyException("ConvergenceCriterion");
			}

			// NaN must be caught here because NaN <= Tolerance is false, so a NaN error would
			// otherwise keep reporting Busy.
			if (double.IsNaN(error)) {
				return AlgorithmStatus.BadFunction;
			}

			// Checked before the tolerance test, since negative infinity would otherwise pass as
			// converged.
			if (double.IsInfinity(error)) {
				return AlgorithmStatus.Divergent;
			}

			if (error <= Tolerance) {
				return AlgorithmStatus.Converged;
			}

			return AlgorithmStatus.Busy;
		}
	}
}
