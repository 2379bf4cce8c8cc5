/*
 * Runs a sequential quadratic programming style minimization of a NonlinearProgram as a managed
 * iterative algorithm. OnInit builds the state: the start point, a quadratic subproblem wrapped by
 * LP_MPS_LPI and solved by L1_Solver, a phase-one simplex feasibility check, the objective value
 * with gradient g and Hessian, and the constraint values z with their penalty measure zfx. Each
 * Iterate solves the subproblem for a step, raises the penalty weight if needed, backtracks the
 * step length on a penalized merit value, moves currentPoint and the multipliers cmin, and
 * re-evaluates. Without a user Hessian it then applies a damped rank-two Hessian update. Iterated
 * copies point, step size and objective value into the report.
 */
using System;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics;

namespace Extreme {
  /// <summary>
  ///   This algorithm attempts to find a local minimum of a nonlinear function on a region defined
  ///   by linear and nonlinear equality and inequality constraints.
  /// </summary>
  /// <remarks>
  ///   <para>The algorithm is based on sequential QP methodology.</para>
  /// </remarks>
  internal class ConstrainedLocalMinimizer : ManagedIterativeAlgorithm<Vector<double>> {

    #region Constructors & Destructor

    /// <summary>
    /// Only stores the program; all sizing and evaluation happens in OnInit.
    /// </summary>
    public ConstrainedLocalMinimizer(NonlinearProgram nonlinearProgram) {
      this.nonlinearProgram = nonlinearProgram;
    }

    #endregion //Constructors & Destructor

    /// <summary>
    /// Starts Run and does not await the returned task.
    /// </summary>
    public void Test() {
      var task = Run();
    }

    /// <summary>
    /// Creates a solution value of the specified type.
    /// </summary>
    protected override SolutionReport<Vector<double>, double> CreateSolutionReport() {
      // Iterated casts SolutionReport to OptimizationSolutionReport, so the type created here must
      // stay compatible.
      return new OptimizationSolutionReport();
    }

    #region Overrides

    protected override void OnInit() {
      base.OnInit();

      // some initializations
      numberOfVariables = nonlinearProgram.Variables.Count;
      numberOfConstraints = nonlinearProgram.Constraints.Count;
      var xs = nonlinearProgram.InitialGuess;
      // Without an initial guess the search starts at the zero vector.
      currentPoint = xs == null ? Vector.Create<double>(numberOfVariables) : xs.ToDenseVector();
      // Filling dx with double.MaxValue keeps the step-size convergence test from passing before a
      // first step exists.
      dx = Vector.Create(numberOfVariables, (i) => double.MaxValue, ArrayMutability.MutableStructure);
      cmin = Vector.Create<double>(numberOfConstraints);
      z = Vector.Create<double>(numberOfConstraints);
      nonlinearProgram.Constraints.Init();
      hessian = Matrix.CreateSymmetric<double>(numberOfVariables);

      // prepare the linear subproblem
      var diag = hessian.GetDiagonal()
        .SetValue(1);
      // The objective Hessian of the subproblem is the hessian field that later updates modify.
      QuadraticProgram linSubProblem = new QuadraticProgram(nonlinearProgram.Variables, nonlinearProgram.Constraints);
      linSubProblem.SetObjectiveHessian((Matrix<double>)hessian);
      subproblemInitializer = new LP_MPS_LPI(linSubProblem);
      xmxl = Vector.Create(numberOfVariables, subproblemInitializer.xmxl, false, ArrayMutability.MutableStructure);
      xmxu = Vector.Create(numberOfVariables, subproblemInitializer.xmxu, false, ArrayMutability.MutableStructure);
      jacobian = nonlinearProgram.Constraints.CalculateJacobian();
      lpProblemSolver = new L1_Solver(subproblemInitializer);

      // preliminary calculation to check linear compatibility
      var phase1 = new SimplexMethod();
      // Phase one builds an artificial problem from the current point and constraint values to
      // test whether the linear constraints can be met.
      phase1.OptimizationModel = subproblemInitializer.GenerateArtificialInfeasibleProblem(currentPoint, nonlinearProgram.Constraints.CalculateValue());
      phase1.Solve();
      // A non-optimal phase-one status stops initialization with a ConvergenceException.
      if (phase1.ModelStatus != OptimizationModelStatus.Optimal) {
        throw new ConvergenceException("The linear constraints cannot be satisfied.");
      }
      // A positive optimum shifts currentPoint in place by the first n result entries minus the
      // next n.
      if (((OptimizationSolutionReport)phase1.SolutionReport).OptimalValue > 0) {
        var x = phase1.Result.GetSlice(0, currentPoint.Length - 1);
        var h = phase1.Result.GetSlice(currentPoint.Length, 2 * currentPoint.Length - 1);
        var modifiedXs = currentPoint.AddInPlace(x).SubtractInPlace(h);
      }

      // if there is an objective function prepare it for the first iteration
      if_VariableMetric = nonlinearProgram.ObjectiveFunction != null;
      g = Vector.Create<double>(numberOfVariables);
      // A supplied ObjectiveFunction fills g and hessian, and InitializeHessian then shifts the
      // diagonal. Otherwise only the value and gradient are computed.
      if (if_VariableMetric) {
        currentObjectiveValue = nonlinearProgram.ObjectiveFunction(currentPoint, g, hessian);
        InitializeHessian();
      } else {
        currentObjectiveValue = nonlinearProgram.CalculateObjectiveValue(currentPoint, g);
      }

      // zfx, the penalty measure of the constraint values, sets the first penalty weight and the
      // later penalty estimates.
      z = nonlinearProgram.CalculateConstraintsValue(currentPoint, z);
      zfx = nonlinearProgram.CalculateConstraintsObjectiveValue(z);

      // some more preparation
      yr = Vector.Create<double>(numberOfConstraints);
      zmin = Vector.Create<double>(numberOfConstraints);
      // Convergence requires both tests (Quantifier All): the largest step entry under 1e-8, and
      // the objective change within 1e-6 absolutely or relative to its size.
      var convergenceTest = new VectorConvergenceTest<double>(dx, 1e-8, VectorConvergenceNorm.Maximum);
      convergenceTest.ErrorVector = dx;
      convergenceTest.Tolerance = 1e-8;
      ConvergenceTests.Add(convergenceTest);
      var xTest = new SimpleConvergenceTest<double>(() => Math.Abs(currentObjectiveValue - prevObjectiveValue), () => Math.Abs(currentObjectiveValue), ConvergenceCriterion.WithinAnyTolerance);
      xTest.Tolerance = 1e-6;
      ConvergenceTests.Add(xTest);
      ConvergenceTests.Quantifier = ConvergenceTestQuantifier.All;
      // MaxValue starting values make the first comparisons with previous values fail.
      prevObjectiveValue = double.MaxValue;
      prevPenaltyValue = double.MaxValue;
      prevPP = double.MaxValue;
      // The weight starts at 1 only when the start point violates constraints; Iterate never
      // lowers it.
      penaltyWeight = zfx > 0 ? 1 : 0;
    }

    /// <summary>
    /// The merit value is the objective at x plus pe times the constraint penalty measure of z, so
    /// pe = 0 gives the plain objective.
    /// </summary>
    private double MeritFunction(double pe, Vector<double> x, Vector<double> lm, Vector<double> slacks) {
      var diff = nonlinearProgram.CalculateDistanceFromConstraints(x, z);
      double f = nonlinearProgram.CalculateObjectiveValue(x);
      if (pe != 0) {
        f += pe * nonlinearProgram.CalculateConstraintsObjectiveValue(z);
      }
      return f;
    }

    /// <summary>
    /// Writes the slack bounds of the subproblem at indices n..n+m-1. For xs[i] = 3 and bounds [1,
    /// 5], xmxu gets 2 and xmxl gets -2.
    /// </summary>
    private void UpdateLPP(LP_MPS_LPI l, Vector<double> xs) {
      var n = nonlinearProgram.Variables.Count;
      for (int x = nonlinearProgram.Constraints.Count, i = 0; i < x; i++) {
        l.xmxu[n + i] = xs[i] - nonlinearProgram.Constraints[i].LowerBound; // slacks from below
        l.xmxl[n + i] = xs[i] - nonlinearProgram.Constraints[i].UpperBound; // slacks from above
      }
    }

    /// <summary>
    /// sigma starts at 1e-6 plus the most negative diagonal entry's magnitude; a minimum of -2
    /// gives 2.000001. Each pass adds sigma to the diagonal, multiplies sigma by ten and retries
    /// the Cholesky factorization.
    /// </summary>
    private void InitializeHessian() {
      var diag = hessian.GetDiagonal();
      var min = diag.Min();
      var sigma = 1e-6 + Math.Max(0, -min);
      // we need to check positive definiteness
      var cholesky = hessian.GetCholeskyDecomposition();
      bool success;
      do {
        var x = diag.AddInPlace(sigma);
        sigma *= 10;
        success = cholesky.TryDecompose();
      } while (!success);
    }

    /// <summary>
    /// Performs one iteration of the algorithm.
    /// </summary>
    protected override void Iterate() {
      // Saving the old value first lets the objective-change test measure this iteration only.
      prevObjectiveValue = currentObjectiveValue;
      // Calculate the linear subproblem
      UpdateLPP(subproblemInitializer, z);
      // set the neccesary values
      g.CopyTo(subproblemInitializer.c, 0);
      (xmxu - currentPoint).CopyTo(subproblemInitializer.xmxu);
      (xmxl - currentPoint).CopyTo(subproblemInitializer.xmxl);
      // Re-solves the subproblem. If it does not converge, the iteration reports BadFunction with
      // a NaN value.
      lpProblemSolver.ResetCalculation();
      if (lpProblemSolver.Status != AlgorithmStatus.Converged) {
        ReportFailure(currentPoint, double.NaN, AlgorithmStatus.BadFunction);
        return;
      }
      var delta = lpProblemSolver.Result;
      // For a largest point entry of 100, a step whose largest entry is below 1.01e-10 counts as
      // converged.
      var normDelta = Vector.AbsoluteMax(currentPoint);
      if (Vector.AbsoluteMax(delta) < 1e-12 * (1 + normDelta)) {
        ReportSuccess(currentPoint, Vector.AbsoluteMax(delta));
        return;
      }
      // yr takes the subproblem multipliers. SubtractInPlace then turns yr itself into the
      // multiplier change deltaY.
      for (int i = 0; i < numberOfConstraints; i++) {
        yr[i] = lpProblemSolver.YL[i];
      }
      var deltaY = yr.SubtractInPlace(cmin);
      double b = 0.5;
      // t is the curvature delta'Hdelta, counted through w only when positive. With b = 0.5,
      // g·delta = -1, t = 4 and zfx = 2, the penalty estimate is 2(-1 + 2)/(0.5·2) = 2. A
      // near-zero zfx gives 0 instead of a division.
      double t = delta.DotProduct(hessian * delta);
      double w = t > 0 ? 1 : 0;
      double penalty = Math.Abs(zfx) < DefaultTolerance ? 0 : (2 * (g.DotProduct(delta) + 0.5 * w * t)) / ((1 - b) * zfx);
      // Taking the maximum keeps the penalty weight nondecreasing across iterations.
      penaltyWeight = Math.Max(penaltyWeight, penalty);
      var alpha = 1.0;
      var currentPenaltyValue = MeritFunction(penaltyWeight, currentPoint, cmin, zmin);
      // deriv estimates the merit slope along delta and sets the sufficient-decrease bound below.
      var deriv = g.DotProduct(delta) - penaltyWeight * this.zfx;
      var newPenaltyValue = MeritFunction(penaltyWeight, currentPoint + delta, cmin + deltaY, zmin + (zmin - z));
      // After ten iterations, a rise in both merit and zfx over the previous iteration triggers a
      // second-order correction. The constraint residual at the trial point, less J'delta, resets
      // the slack bounds and the subproblem is re-solved.
      if (IterationsNeeded > 10 && newPenaltyValue > prevPenaltyValue && zfx > prevPP) {
        var newPoint = nonlinearProgram.CalculateDistanceFromConstraints(currentPoint + delta, z) - jacobian.Transpose() * delta;
        UpdateLPP(subproblemInitializer, newPoint);
        lpProblemSolver.ResetCalculation();

        if (lpProblemSolver.Status == AlgorithmStatus.Converged) {
          // this is the second-order correction
          var secondOrderCorrection = lpProblemSolver.Result.CopyTo(delta);
          newPenaltyValue = MeritFunction(penaltyWeight, currentPoint + delta, cmin + deltaY, zmin + (zmin - z));
        }
      }
      // Halves alpha until the merit drops below current + 0.1·alpha·deriv, so alpha runs 1, 0.5,
      // 0.25 and so on.
      while (newPenaltyValue > currentPenaltyValue + stepReductionFactor * alpha * deriv) {
        // reduce the steplength
        alpha = stepReductionFactor2 * alpha;
        newPenaltyValue = MeritFunction(penaltyWeight, currentPoint + alpha * delta, cmin + alpha * deltaY, zmin + alpha * (zmin - z));
      }
      #region Update steps, tests, etc.

      // These two values feed the second-order-correction test of the next iteration.
      prevPenaltyValue = newPenaltyValue;
      prevPP = zfx;
      // get a new step vector
      var stepVector = delta.CopyTo(dx).MultiplyInPlace(alpha);
      // make a new X.
      var newX = currentPoint.AddInPlace(dx);
      // Create a new Y.
      var newY = deltaY.MultiplyInPlace(alpha);
      // deltaY was scaled by alpha in place just above, so cmin gains alpha·deltaY. The previous
      // line has already moved currentPoint by dx.
      var newCmin = cmin.AddInPlace(deltaY);

      Vector<double> nabla = null;
      // nabla holds -g + J·cmin from before g is refreshed. Since jacobian and cmin do not change
      // in between, nabla2 later equals new g minus old g.
      if (!if_VariableMetric) {
        nabla = Vector.NegateInto(g, null).AddProductInPlace(jacobian, cmin);
      }
      if (if_VariableMetric) {
        currentObjectiveValue = nonlinearProgram.ObjectiveFunction(currentPoint, g, hessian);
        InitializeHessian();
      } else {
        currentObjectiveValue = nonlinearProgram.CalculateObjectiveValue(currentPoint, g);
      }
      // z and zfx are refreshed at the new point. A NaN zfx is replaced by 0.
      var ci = nonlinearProgram.CalculateConstraintsValue(currentPoint, z);
      zfx = nonlinearProgram.CalculateConstraintsObjectiveValue(z);
      if (Elementary.IsNaN(zfx)) {
        zfx = 0;
      }
      if (!if_VariableMetric) {
        var nabla2 = nabla.AddInPlace(g).SubtractProductInPlace(jacobian, cmin);

        var newSigma = stepVector;
        // Any Hessian entry above 1e5 resets the matrix to zero with a unit diagonal before the
        // update.
        if (hessian.AbsoluteMax() > 100000) {
          hessian.SetToZero();
          var diag = hessian.GetDiagonal()
            .SetValue(1);
        }
        var hessianTimesSigma = (Matrix<double>)hessian * newSigma;
        // a1 = s'Hs and a2 = s'y. The update runs only when a2 > 0.
        double a1 = newSigma.DotProduct(hessianTimesSigma);
        double a2 = newSigma.DotProduct(nabla2);
        double eps = 0.1 * alpha * a1;
        // If a2 < 0.1·alpha·a1, y is blended with Hs using a3 = 0.9·a1/(a1 - a2); a1 = 10, a2 =
        // 0.5 gives a3 ≈ 0.947. Otherwise a plain BFGS update applies.
        if (a2 > 0) {
          if (a2 < eps) {
            var hessianTimesSigma2 = hessian.AddOuterProduct(-1 / a1, hessianTimesSigma);
            double a3 = 0.9 * a1 / (a1 - a2);
            var c2 = nabla2.MultiplyInPlace(a3).AddScaledInPlace(1 - a3, hessianTimesSigma);
            double a4 = 1 / newSigma.DotProduct(c2);
            hessian.AddOuterProduct(a4, c2);
          } else {
            var hessianTimesSigma2 = hessian.AddOuterProduct(-1 / a1, hessianTimesSigma);
            var hessianTimesSigma3 = hessian.AddOuterProduct(1 / a2, nabla2);
          }
        }
      }
      #endregion //Update steps, tests, etc.
    }

    protected override void Iterated() {
      base.Iterated();
      var sr = (OptimizationSolutionReport)SolutionReport;
      sr.Result = currentPoint;
      // The reported error is the largest magnitude in the last accepted step.
      sr.Error = Vector.AbsoluteMax(dx);
      sr.OptimalValue = currentObjectiveValue;
    }
    #endregion //Overrides

    #region Public Members

    /// <summary>
    /// Gets the lagrange multipliers.
    /// </summary>
    public Vector<double> LagrangeMultipliers {
      get {
        // These are the cmin multipliers, moved by alpha·deltaY on each step.
        return cmin;
      }
    }

    #endregion //Public Members

    #region Variables

    private NonlinearProgram nonlinearProgram;
    private int numberOfConstraints; // number of constraints
    private int numberOfVariables;  // number of variables

    /// <summary>
    /// Bound arrays taken from the subproblem initializer. Iterate passes them shifted by the
    /// current point, so the subproblem solves for a step.
    /// </summary>
    private Vector<double> xmxl, xmxu;
    private Matrix<double> jacobian;
    private Vector<double> currentPoint;

    /// <summary>
    /// The increments at each step.
    /// </summary>
    private Vector<double> dx;

    /// <summary>
    /// The used lagrage multipliers.
    /// </summary>
    private Vector<double> cmin;

    /// <summary>
    /// The multipliers proper to the solution of the subproblem.
    /// </summary>
    private Vector<double> yr;

    /// <summary>
    /// Penalty multiplier in the merit function; only ever raised.
    /// </summary>
    private double penaltyWeight;
    private Vector<double> g;
    private Vector<double> z;
    private Vector<double> zmin;
    private double currentObjectiveValue = 0; // objective function value at the current point
    /// <summary>
    /// Penalty measure of z at the current point; NaN is stored as 0.
    /// </summary>
    private double zfx = 0;
    private double prevObjectiveValue;
    private double prevPenaltyValue;
    /// <summary>
    /// zfx from the previous iteration, compared in the second-order-correction test.
    /// </summary>
    private double prevPP;
    /// <summary>
    /// Sufficient-decrease fraction in the backtracking test.
    /// </summary>
    private double stepReductionFactor = .1;
    /// <summary>
    /// Factor that shrinks alpha during backtracking.
    /// </summary>
    private double stepReductionFactor2 = .5;

    private SymmetricMatrix<double> hessian;
    LP_MPS_LPI subproblemInitializer;
    L1_Solver lpProblemSolver;

    /// <summary>
    /// True when the program supplies ObjectiveFunction, which also returns the Hessian.
    /// </summary>
    private bool if_VariableMetric;

    #endregion
  }
}
