/*
 * Minimizes a nonlinear program by sequential quadratic programming, driven by the
 * iterative-algorithm base class. OnInit sets up the shared state: the starting point, an identity
 * Hessian estimate and the quadratic subproblem. It then runs a phase-one linear program that can
 * shift the point, and evaluates objective, gradient and constraints there. Each Iterate solves
 * the subproblem around the current point for a step, backtracks on a penalty merit function,
 * moves the point and multipliers, re-evaluates, and, without an analytic Hessian, applies a
 * damped BFGS update. Iterated publishes point, step size and value to the report. Maximization is
 * handled throughout by negating the objective.
 */
using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.Optimization.LinearProgramming;

namespace Extreme
{
	/// <summary>
	/// Implements a sequential quadratic programming method with a damped BFGS update.
	/// </summary>
	internal class SqpOptimizer
		: ManagedIterativeAlgorithm<Vector<double>, double, OptimizationSolutionReport>
	{
		private NonlinearProgram program;
		private int gradientEvaluations;
		private int constraintEvaluations;
		private VectorConvergenceTest<double> stepConvergenceTest;
		private SimpleConvergenceTest<double> valueConvergenceTest;
		private int constraintCount;
		private int variableCount;
		private Vector<double> variableLowerBounds;
		private Vector<double> variableUpperBounds;
		private Matrix<double> constraintJacobian;
		/// <summary>
		/// Shared buffer: merit evaluations overwrite it with values at trial points, so it holds
		/// current-point values only after the re-evaluation in Iterate.
		/// </summary>
		private Vector<double> constraintValues;
		private Vector<double> point;
		/// <summary>
		/// Last accepted step (alpha times the subproblem solution); its maximum norm drives the
		/// step convergence test and the reported error.
		/// </summary>
		private Vector<double> step;
		private Vector<double> multipliers;
		private double objectiveValue;
		private Vector<double> gradient;
		private double violation;
		private double previousObjectiveValue;
		private double previousMerit;
		private double previousViolation;
		private Vector<double> multiplierStep;
		private Vector<double> slacks;
		private QuadraticSubproblemSolver subproblemSolver;
		private QuadraticSubproblem subproblem;
		private SymmetricMatrix<double> hessian;
		/// <summary>
		/// Weight on the maximum violation in the merit function; it only ever grows.
		/// </summary>
		private double penalty;
		private bool hasHessian;
		/// <summary>
		/// When set, the subproblem is solved with an elastic weight that lets constraints be
		/// violated at a cost.
		/// </summary>
		private bool elastic;
		private double sufficientDecrease = 0.1;
		private double backtrackFactor = 0.5;
		/// <summary>
		/// Values of the merit function at the current point from recent iterations; the maximum of
		/// these is the line-search reference. With length 1 this is just the latest value.
		/// </summary>
		private Vector<double> meritHistory;
		private Vector<bool> activeSet;
		private int meritHistoryLength = 1;

		public SqpOptimizer(NonlinearProgram program)
		{
			this.program = program;
			// step is still null here; the test gets its real error vector in OnInit once step
			// exists.
			stepConvergenceTest = new VectorConvergenceTest<double>(step, 1e-8, VectorConvergenceNorm.Maximum);
			ConvergenceTests.Add(stepConvergenceTest);
			valueConvergenceTest = new SimpleConvergenceTest<double>(OptimalityToleranceTest,
				ObjectiveValueTest, ConvergenceCriterion.WithinAnyTolerance);
			// The value test is created disabled with tolerance 1e-6, and All requires every
			// counted test to pass.
			valueConvergenceTest.Enabled = false;
			valueConvergenceTest.Tolerance = 1e-6;
			ConvergenceTests.Add(valueConvergenceTest);
			ConvergenceTests.Quantifier = ConvergenceTestQuantifier.All;
		}

		/// <summary>
		/// The report is discarded; results are read from SolutionReport and the Multipliers
		/// property.
		/// </summary>
		public void Solve()
		{
			var report = Run();
		}

		protected override void OnInit()
		{
			base.OnInit();

			variableCount = program.Variables.Count;
			constraintCount = program.Constraints.Count;

			Vector<double> initialGuess = program.InitialGuess;

			this.point = Vector.Create<double>(variableCount);
			program.Constraints.SetInitialValue(point);

			// Filling the step with double.MaxValue keeps the step test from passing before a real
			// step is taken.
			this.step = Vector.Create<double>(variableCount,
				index => double.MaxValue,
				ArrayMutability.MutableStructure);

			this.multipliers = Vector.Create<double>(constraintCount);
			this.constraintValues = Vector.Create<double>(constraintCount);

			if (initialGuess != null)
				initialGuess.CopyTo(point);

			this.hessian = Matrix.CreateSymmetric<double>(variableCount); // initial Hessian estimate
			// GetDiagonal returns a view, so this turns the zero matrix into the identity.
			hessian.GetDiagonal().SetValue(1.0);

			var qp = new QuadraticProgram(program.Variables, program.Constraints);
			qp.SetHessian(hessian);

			this.subproblem = new QuadraticSubproblem(qp);

			this.variableLowerBounds = Vector.Create(variableCount, subproblem.LowerBounds,
				false, ArrayMutability.MutableStructure);
			this.variableUpperBounds = Vector.Create(variableCount, subproblem.UpperBounds,
				false, ArrayMutability.MutableStructure);
			this.constraintJacobian = program.Constraints.GetJacobian();

			this.subproblemSolver = new QuadraticSubproblemSolver(subproblem);

			var phase1 = new PhaseOneSolver(new SimplexOptions());

			// The phase-one program is built from the subproblem at the current point. If no
			// optimum exists, the linear constraints are reported as unsatisfiable.
			phase1.Program = subproblem.ResetPhase1(point, program.Constraints.GetSlackBounds());
			var result = phase1.Solve();
			if (phase1.ModelStatus != OptimizationModelStatus.Optimal)
				throw new ConvergenceException("The linear constraints cannot be satisfied.");

			if (phase1.SolutionReport.OptimalValue > 0)
			{
				// A positive optimal value means a correction is needed. The first and second
				// blocks of the result are subtracted (z minus w) and applied to the point.
				var z = phase1.Result.GetSlice(0, point.Length - 1);
				var w = phase1.Result.GetSlice(point.Length, 2 * point.Length - 1);

				var t = point.AddInPlace(z).SubtractInPlace(w);
			}

			hasHessian = program.ObjectiveGradientAndHessian != null;

			this.gradient = Vector.Create<double>(variableCount);

			if (hasHessian)
			{
				objectiveValue = CalculateObjectiveGradientAndHessian(point, gradient);
				CalculateMatrixLDLt();
			}
			else
			{
				objectiveValue = CalculateObjectiveAndGradient(point, gradient);
			}
			constraintValues = EvaluateConstraints(point, constraintValues);
			violation = program.Constraints.GetMaxViolation(constraintValues);

			this.multiplierStep = Vector.Create<double>(constraintCount);
			this.slacks = Vector.Create<double>(constraintCount);

			stepConvergenceTest.ErrorVector = this.step;
			previousObjectiveValue = double.MaxValue;
			previousMerit = double.MaxValue;
			previousViolation = double.MaxValue;
			// The penalty starts at 1 only when the starting point violates a constraint.
			penalty = violation > 0 ? 1.0 : 0.0;

			this.meritHistory = Vector.Create<double>(meritHistoryLength);
			this.meritHistory.SetValue(double.MaxValue);

			elastic = true;
			activeSet = null;
		}

		/// <summary>
		/// Evaluates constraint values only, without gradients; used for merit and trial-point
		/// evaluations.
		/// </summary>
		private Vector<double> PerformEvaluation(Vector<double> x, Vector<double> q)
		{
			constraintEvaluations++;
			for (int i = 0; i < program.Constraints.Count; i++)
			{
				q[i] = program.Constraints[i].Evaluate(x);
			}
			return q;
		}

		/// <summary>
		/// Uses EvaluateConstraintAndGradient; called only at accepted points, before the Jacobian
		/// is used.
		/// </summary>
		private Vector<double> EvaluateConstraints(Vector<double> x, Vector<double> q)
		{
			constraintEvaluations++;
			for (int i = 0; i < program.Constraints.Count; i++)
			{
				q[i] = program.Constraints[i].EvaluateConstraintAndGradient(x);
			}
			return q;
		}

		private double CalculateObjective(Vector<double> x)
		{
			IncrementEvaluations();
			double result = program.ObjectiveFunction(x);
			if (program.ExtremumType == ExtremumType.Minimum)
				return result;
			else
				return -result;
		}

		private double CalculateObjectiveAndGradient(Vector<double> x, Vector<double> g)
		{
			IncrementEvaluations();
			gradientEvaluations++;
			double result = program.ObjectiveAndGradient(x, g);
			if (program.ExtremumType == ExtremumType.Maximum)
			{
				var t = g.MultiplyInPlace(-1);
				return -result;
			}
			else
				return result;
		}

		private double CalculateObjectiveGradientAndHessian(Vector<double> x, Vector<double> g)
		{
			double result = program.ObjectiveGradientAndHessian(x, g, hessian);
			// Maximization is turned into minimization by negating value, gradient and Hessian.
			if (program.ExtremumType == ExtremumType.Maximum)
			{
				g.MultiplyInPlace(-1);
				hessian.MultiplyInPlace(-1);
				return -result;
			}
			return result;
		}

		/* Merit function */
		private double CalculateMeritFunction(double mu, Vector<double> x, Vector<double> W, Vector<double> V)
		{
			// Writes into the shared constraintValues field, discarding the current-point values.
			PerformEvaluation(x, constraintValues);

			double q = CalculateObjective(x);
			if (mu != 0)
				q = q + mu * program.Constraints.GetMaxViolation(constraintValues);

			return q;
		}

		private void PrepareMeritFunctionPhase1(QuadraticSubproblem pro, Vector<double> r)
		{
			int n = program.Variables.Count;
			int mM = program.Constraints.Count;

			// Sets the bounds of the slack entries after the n variables from the residuals r. For
			// example, bounds 0 and 5 with r = 2 give slack bounds from -3 to 2.
			for (int i = 0; i < mM; i++)
			{
				pro.UpperBounds[n + i] = r[i] - program.Constraints[i].LowerBound;
				pro.LowerBounds[n + i] = r[i] - program.Constraints[i].UpperBound;
			}
		}

		/* Shift the diagonal until the Cholesky decomposition succeeds */
		private void CalculateMatrixLDLt()
		{
			Vector<double> uii = hessian.GetDiagonal();

			// The first shift is at least 1e-6, or enough to lift the smallest diagonal entry to
			// zero. For example, a minimum of -2 gives shifts of 2, then 8, then 32 until the
			// decomposition succeeds.
			double ev = Math.Max(1e-06, -uii.Min());

			var cd = hessian.GetCholeskyDecomposition();

			while (!cd.TryDecompose())
			{
				uii.AddInPlace(ev);
				ev = ev * 4.0;
			}
		}

		/* Run algorithm */
		protected override void Iterate()
		{
			previousObjectiveValue = objectiveValue;

			PrepareMeritFunctionPhase1(subproblem, constraintValues);
			// The subproblem is written in the step variable, so its linear term is the gradient
			// and its bounds are shifted by the current point.
			gradient.CopyTo(subproblem.LinearTerm, 0);
			(variableLowerBounds - point).CopyTo(subproblem.LowerBounds);
			(variableUpperBounds - point).CopyTo(subproblem.UpperBounds);

			double tauX;
			while (true)
			{
				// Elastic weight grows with the point and the Hessian diagonal. For n = 2, point
				// (1,0) and largest diagonal magnitude 3, it is 1e4 * 2 * 7 = 140000.
				tauX = !elastic ? 0.0 : 1.0e4 * (1 + point.NormSquared())
					* (1 + hessian.RowCount * Math.Abs(Vector.AbsoluteMax(hessian.GetDiagonal())));

				subproblemSolver.Run(tauX, ref activeSet);

				// An elastic solution with objective near 1 or more counts as failure to satisfy
				// the linearized constraints.
				if (subproblemSolver.Status == AlgorithmStatus.Converged
					&& (!elastic || !(subproblemSolver.ObjectiveValue > 1.0 - 1.0e-08)))
					break;

				if (!elastic)
				{
					elastic = true;
					continue;
				}

				// If elastic mode still fails, the iteration ends, reporting the program as
				// infeasible or passing on the solver's status.
				if (subproblemSolver.Status == AlgorithmStatus.Converged)
					SolutionReport.ModelStatus = OptimizationModelStatus.Infeasible;
				else
					SolutionReport.ModelStatus = subproblemSolver.SolutionReport.ModelStatus;

				ReportFailure(point, previousViolation, AlgorithmStatus.BadFunction);
				return;
			}

			// Elastic mode stays on only while the subproblem's objective is not negligible.
			elastic = elastic && Math.Abs(subproblemSolver.ObjectiveValue) > 1e-8;
			Vector<double> p = subproblemSolver.Result;

			// Determine the maximum of the solution vector x. 
			double mu = Vector.AbsoluteMax(point);

			// The step is negligible relative to the point's size. With max |x| = 1000, the
			// threshold is about 1.001e-9.
			if (Vector.AbsoluteMax(p) < 1e-12 * (1.0 + mu))
			{
				SolutionReport.ModelStatus = OptimizationModelStatus.Optimal;
				ReportSuccess(point, Vector.AbsoluteMax(p));
				return;
			}

			/* Save the multipliers of the subproblem */
			for (int i = 0; i < constraintCount; i++)
			{
				multiplierStep[i] = subproblemSolver.Multipliers[i];
			}

			// Becomes, in place, the change from current multipliers to subproblem multipliers.
			var xhv = multiplierStep.SubtractInPlace(multipliers);

			double stw = 0.5;
			double qpn = p.DotProduct(hessian * p);
			double hessianWeight = qpn > 0 ? 1.0 : 0.0;
			// Penalty lower bound 2(g·p + ½·w·pᵀHp)/(0.5·violation). For example, g·p = 1, pᵀHp =
			// 2 and violation 0.5 give 16. It is zero when the point is already nearly feasible.
			double mu1 = Math.Abs(violation) < DefaultTolerance ? 0.0 : 2 * (gradient.DotProduct(p) + 0.5 * hessianWeight * qpn) / ((1 - stw) * violation);
			penalty = Math.Max(penalty, mu1);
			double alpha = 1.0;

			double psx0 = CalculateMeritFunction(penalty, point, multipliers, slacks);
			this.meritHistory[IterationsNeeded % meritHistoryLength] = psx0;
			psx0 = this.meritHistory.Max();

			// Predicted merit change along p, used in the sufficient-decrease test.
			double deltaF = gradient.DotProduct(p) - penalty * violation;
			double psx = CalculateMeritFunction(penalty, point + p, multipliers + xhv, slacks + (slacks - constraintValues));
			// After 10 iterations, if both merit and violation grew, the slack bounds are rebuilt.
			// They come from constraint values at the trial point minus Jᵀp, and the subproblem is
			// re-solved, replacing p if it converges.
			if (IterationsNeeded > 10 && psx > previousMerit && violation > previousViolation)
			{
				var lrh = PerformEvaluation(point + p, constraintValues) - constraintJacobian.Transpose() * p;

				PrepareMeritFunctionPhase1(subproblem, lrh);
				subproblemSolver.Start();

				if (subproblemSolver.Status == AlgorithmStatus.Converged)
				{
					var d = subproblemSolver.Result.CopyTo(p);
					psx = CalculateMeritFunction(penalty, point + p, multipliers + xhv, slacks + (slacks - constraintValues));
				}
			}

			// Halves alpha until the trial merit is below the reference by a tenth of alpha times
			// deltaF, and is not NaN.
			while (psx > psx0 + sufficientDecrease * alpha * deltaF || Elementary.IsNaN(psx))
			{
				alpha = backtrackFactor * alpha;

				psx = CalculateMeritFunction(penalty, point + alpha * p, multipliers + alpha * xhv, slacks + alpha * (slacks - constraintValues));
			}

			// Stored for the growth comparison on the next iteration.
			previousMerit = psx;
			previousViolation = violation;

			Vector<double> gy = null;
			p.CopyTo(step).MultiplyInPlace(alpha);
			point.AddInPlace(step);
			// Multipliers move by alpha times the change toward the subproblem multipliers.
			Vector<double> xhh = xhv.MultiplyInPlace(alpha);
			Vector<double> zhp = multipliers.AddInPlace(xhv);

			if (!hasHessian)
			{
				// Starts y with minus the old gradient plus the Jacobian term, before the point's
				// data are refreshed.
				gy = Vector.NegateInto(gradient, null)
					.AddProductInPlace(constraintJacobian, multipliers);
			}

			/* Calculate function value and gradient */
			if (hasHessian)
			{
				objectiveValue = CalculateObjectiveGradientAndHessian(point, gradient);
				CalculateMatrixLDLt();
			}
			else
			{
				objectiveValue = CalculateObjectiveAndGradient(point, gradient);
			}
			constraintValues = EvaluateConstraints(point, constraintValues);
			violation = program.Constraints.GetMaxViolation(constraintValues);
			// A NaN violation is treated as feasible.
			if (Elementary.IsNaN(violation))
				violation = 0.0;

			/* Update the current approximation of the Hessian by using the BFGS update formula */
			if (!hasHessian)
			{
				// Completes y as the new gradient-and-Jacobian term minus the old one.
				gy.AddInPlace(gradient).SubtractProductInPlace(constraintJacobian, multipliers);
				Vector<double> qv = step;

				// Any entry above 1e5 in magnitude resets the estimate to the identity.
				if (hessian.AbsoluteMax() > 1e5)
				{ // reset Hessian
					hessian.SetToZero();
					hessian.GetDiagonal().SetValue(1.0);
				}
				var xpk = hessian * qv;
				double qAp = qv.DotProduct(xpk);
				double y_s = qv.DotProduct(gy);
				// Below this curvature threshold (0.1·alpha·sᵀBs) the update is damped; a
				// nonpositive sᵀy skips the update.
				double delta = 0.1 * alpha * qAp;
				double det = 1.0 / qAp;

				if (!(y_s <= 0.0))
				{
					if (y_s < delta)
					{ // Powell's damped BFGS update
						hessian.AddOuterProduct(-det, xpk);
						// Mixes y with Bs so the new pair has sᵀr = 0.1·sᵀBs. For example, sᵀBs =
						// 10 and sᵀy = 0.5 give theta ≈ 0.947 and sᵀr = 1.
						double qpk = 0.9 * qAp / (qAp - y_s);
						var yhp = gy.MultiplyInPlace(qpk).AddScaledInPlace(1 - qpk, xpk);
						var v = hessian.AddOuterProduct(1.0 / qv.DotProduct(yhp), yhp);
					}
					else
					{ // The BFGS update formula
						var v = hessian.AddOuterProduct(-det, xpk);
						hessian.AddOuterProduct(1.0 / y_s, gy);
					}
				}
			}
		}

		protected override void Iterated()
		{
			base.Iterated();

			var r = this.SolutionReport;
			// For maximization, OptimalValue holds the negated, minimized value.
			r.Result = point;
			r.Error = Vector.AbsoluteMax(step);
			r.OptimalValue = objectiveValue;
		}

		/// <summary>
		/// Returns the internal vector, which each iteration updates in place.
		/// </summary>
		public Vector<double> Multipliers
		{
			get { return this.multipliers; }
		}

		/// <summary>
		/// Change in objective since the previous iteration, for the value test.
		/// </summary>
		double OptimalityToleranceTest()
		{
			return Math.Abs(objectiveValue - previousObjectiveValue);
		}
		/// <summary>
		/// Objective magnitude, the scale argument of the value test.
		/// </summary>
		double ObjectiveValueTest()
		{
			return Math.Abs(objectiveValue);
		}
	}
}
