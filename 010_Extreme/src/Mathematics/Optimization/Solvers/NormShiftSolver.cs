/*
 * Minimizes a nonlinear program by sequential quadratic programming. OnInit must run first: it
 * builds the quadratic subproblem objects, moves x with a phase-one solve, and evaluates the
 * objective, gradient and constraint values. Each Iterate call fills the subproblem with the
 * current gradient, shifted bounds and Hessian model, and solves it with hbHqsCorrector for a step
 * p and a multiplier change. It then backtracks along p on a merit function: the objective plus mu
 * times the constraint L2 norm. The fields x, pi, phi, g, penalty and HessianApproximation are
 * shared state that every pass reads and rewrites, and Iterated copies the results into the
 * solution report.
 */
using System;

using Extreme.Mathematics;
using Extreme.Mathematics.Algorithms;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Optimization;

namespace Extreme.Mathematics.Optimization.Solvers
{
    /// <summary>
    /// Represents an algorithm that finds a local minimum of a nonlinear program by solving a series of related quadratic programs.
    /// </summary>
    /// <seealso cref="NonlinearProgram" />
    internal class NormShiftSolver : ManagedIterativeAlgorithm<Vector<double>>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NormShiftSolver"/> class.
        /// </summary>
        /// <param name="nlp">The nonlinear program to solve.</param>
        public NormShiftSolver(NonlinearProgram nlp)
        {
            this.nlp = nlp;

            // Default constants
            rho = 0.1;
            // rho is the sufficient-decrease fraction in the backtracking test, and beta
            // multiplies the step length on each rejection, so eta runs 1, 0.5, 0.25, and so on.
            beta = 0.5;
        } // constructor


        // Data
        internal NonlinearProgram nlp;
        /// <summary>
        /// n counts the variables and l the constraints; both are read in OnInit.
        /// </summary>
        internal int n, l;
        internal Vector<double> lowerBound;
        internal Vector<double> upperBound;
        internal Matrix<double> A;
        internal Vector<double> phi;
        internal Vector<double> x;
        /// <summary>
        /// step is the step actually taken, eta times p. OnInit fills it with double.MaxValue so
        /// the max-norm convergence test cannot pass before the first step.
        /// </summary>
        internal Vector<double> step;
        internal Vector<double> pi;
        internal double objective;
        internal Vector<double> g;
        internal double penalty;
        /// <summary>
        /// These start at Double.MaxValue, so the first objective-change check is huge and the
        /// second order correction test cannot see a rise on its first chance.
        /// </summary>
        internal double objectiveOld, penaltyFunctionOld, penaltyOld;
        internal Vector<double> dpi;
        internal Vector<double> d;
        /// <summary>
        /// mu weights the constraint norm in the merit function; Iterate only ever raises it.
        /// </summary>
        internal double mu;

        HaarBerthaSolverObject hbProblem;
        HQSCorrector hbHqsCorrector;
        SymmetricMatrix<double> HessianApproximation;

        double rho, beta;

        bool hasHessian;


        /// <summary>
        /// Runs the algorithm.
        /// </summary>
        public void Minimize()
        {
            Run();
        } // Minimize()

        /// <summary>
        /// Gets the current estimates of the Lagrange multipliers.
        /// </summary>
        public Vector<double> Multipliers
        {
            get { return pi; }
        }

        protected override SolutionReport<Vector<double>, double> CreateSolutionReport()
        {
            return new OptimizationSolutionReport();
        } // CreateSolutionReport()

        protected override void OnInit()
        {
            base.OnInit();
            
            n = nlp.Variables.Count;
            l = nlp.Constraints.Count;

            // Initialize the variables
            Vector<double> initialGuess = nlp.InitialGuess;
            // Without an initial guess, x starts at the zero vector of length n.
            x = (initialGuess != null) ? initialGuess.ToDenseVector() : Vector.Create<double>(n);
            step = Vector.Create<double>(n, (i) => double.MaxValue, ArrayMutability.MutableStructure);

            pi = Vector.Create<double>(l);
            phi = Vector.Create<double>(l);

            nlp.Constraints.Normalize();

            HessianApproximation = Matrix.CreateSymmetric<double>(n);
            // The Hessian model starts as the identity.
            HessianApproximation.GetDiagonal().SetValue(1.0);

            // We need to set up a quadratic program to find the search direction
            var lp = new QuadraticProgram(nlp.Variables, nlp.Constraints);
            lp.SetQuadraticCost(HessianApproximation);

            hbProblem = new HaarBerthaSolverObject(lp);

            // Variable bounds are kept apart from hbProblem's arrays because Iterate overwrites
            // those arrays with bounds shifted by x.
            lowerBound = Vector.Create<double>(n, hbProblem.lowerBounds, false, ArrayMutability.MutableStructure);
            upperBound = Vector.Create<double>(n, hbProblem.upperBounds, false, ArrayMutability.MutableStructure);
            A = nlp.Constraints.GetCoefficientMatrix();


            hbHqsCorrector = new HQSCorrector(hbProblem);

            // Find the phase-1-solution
            var phaseOneSolver = new PhaseOneSolver();
            phaseOneSolver.Problem = hbProblem.CreatePhaseOneProblem(x, nlp.Constraints.GetLinearConstraints());

            phaseOneSolver.Solve();
            if (phaseOneSolver.ModelStatus != OptimizationModelStatus.Optimal)
                throw new ConvergenceException("The linear constraints cannot be satisfied.");

            // The phase-one result holds two blocks of length n; x moves by the first minus the
            // second. For n = 3, p is entries 0..2 and q is entries 3..5.
            if (((OptimizationSolutionReport)phaseOneSolver.SolutionReport).OptimalValue > 0)
            {
                Vector<double> p = phaseOneSolver.Result.GetSlice(0, x.Length - 1);
                Vector<double> q = phaseOneSolver.Result.GetSlice(x.Length, 2*x.Length - 1);
                x.AddInPlace(p).SubtractInPlace(q);
            }

            // Is the Hessian of the objective function available?
            hasHessian = (nlp.ObjectiveGradientAndHessian != null);

            // Compute the objective function value
            g = Vector.Create<double>(n);
            if (hasHessian)
            {
                // This callback returns the objective and fills g and HessianApproximation in
                // place, so the Hessian must be shifted to positive definite afterwards.
                objective = nlp.ObjectiveGradientAndHessian.Invoke(x, g, HessianApproximation);
                MakeHessianPositiveDefinite();
            }
            else
            {
                objective = nlp.ObjectiveAndGradient.Invoke(x, g);
            }

            // Evaluate the penalty vector
            phi = nlp.GetConstraintValue(x, phi);

            // the penalty function value
            penalty = nlp.GetL2Norm(phi);

            dpi = Vector.Create<double>(l);
            d = Vector.Create<double>(l);

            // Add the convergence tests
            var error = new VectorConvergenceTest<double>(step, 1e-08, VectorConvergenceNorm.Maximum);
            error.ErrorVector = step;
            error.Tolerance = 1e-08;
            // Passes when the largest absolute step entry is within 1e-8.
            ConvergenceTests.Add(error);

            var simpleTest = new SimpleConvergenceTest<double>(GetObjectiveConvergence, GetObjectiveDivergence, ConvergenceCriterion.WithinAnyTolerance);
            simpleTest.Tolerance = 1e-06;
            // Uses the change in objective between iterations, within 1e-6, and supplies
            // |objective| as the divergence measure.
            ConvergenceTests.Add(simpleTest);

            // Convergence is determined when both tests have succeeded
            ConvergenceTests.Quantifier = ConvergenceTestQuantifier.All;

            objectiveOld = Double.MaxValue;
            penaltyFunctionOld = Double.MaxValue;
            penaltyOld = Double.MaxValue;
            // With a zero initial constraint norm, mu starts at 0 and grows only through the
            // update in Iterate.
            mu = penalty > 0 ? 1.0 : 0.0;
        } // OnInit()

        /// <summary>
        /// Returns the objective at p plus theta times the L2 norm of the modified constraint
        /// values at p. It overwrites the phi field, so after any call phi holds values at the last
        /// trial point.
        /// </summary>
        internal double EvaluatePhi(double theta, Vector<double> p, Vector<double> q, Vector<double> e)
        {
            nlp.GetModifiedConstraintValue(p, phi);
            double value = nlp.ObjectiveFunction.Invoke(p);

            if (theta != 0)
            {
                value += theta * nlp.GetL2Norm(phi);
            }

            return value;
        } // EvaluatePhi()

        /// <summary>
        /// For each constraint i, fills slot nx + i of the subproblem bounds from ax[i]. For ax[i]
        /// = 3 and constraint bounds [1, 5], the lower bound is -2 and the upper bound is 2.
        /// </summary>
        private void SetupProblem(HaarBerthaSolverObject problem, Vector<double> ax)
        {
            int nx = nlp.Variables.Count;
            int nc = nlp.Constraints.Count;

            for (int i = 0; i < nc; i++)
            {
                problem.upperBounds[nx + i] = ax[i] - nlp.Constraints[i].LowerBound;
                problem.lowerBounds[nx + i] = ax[i] - nlp.Constraints[i].UpperBound;
            }
        } // SetupProblem()

        private void MakeHessianPositiveDefinite()
        {
            Vector<double> diagonal = HessianApproximation.GetDiagonal();
            // The first shift lifts the smallest diagonal entry to at least 1e-6. Each retry adds
            // ten times more on top: with a minimum of -2, the diagonal gains 2.000001, then
            // 20.00001 more, and so on.
            double shift = 1e-06 + Math.Max(0.0, -diagonal.Min());
            CholeskyDecomposition<double> cholesky = HessianApproximation.GetCholeskyDecomposition();
            bool success;
            do
            {
                diagonal.AddInPlace(shift);
                shift *= 10.0;
                // The loop runs until TryDecompose succeeds.
                success = cholesky.TryDecompose();
            } while (!success);
        } // MakeHessianPositiveDefinite()

        protected override void Iterate()
        {
            // Save the objective value of the previous iterate
            objectiveOld = objective;

            // Set up the quadratic subproblem
            SetupProblem(hbProblem, phi);
            g.CopyTo(hbProblem.gradient, 0);
            (lowerBound - x).CopyTo(hbProblem.lowerBounds);
            (upperBound - x).CopyTo(hbProblem.upperBounds);

            // Compute the search direction
            hbHqsCorrector.Solve();

            // Any solver outcome other than convergence ends the run as a bad-function failure at
            // the current x.
            if (hbHqsCorrector.Status != AlgorithmStatus.Converged)
            {
                ReportFailure(x, Double.NaN, AlgorithmStatus.BadFunction);
                return;
            }
            Vector<double> p = hbHqsCorrector.Result;

            double normP = Vector.AbsoluteMax<double>(x);
            // Stops once p is negligible relative to x. With max |x| = 100, the threshold is
            // 1.01e-10.
            if (Vector.AbsoluteMax<double>(p) < 1e-12*(1 + normP))
            {
                ReportSuccess(x, Vector.AbsoluteMax<double>(p));
                return;
            }

            for (int i = 0; i < l; i++)
            {
                dpi[i] = hbHqsCorrector.DualValues[i];
            }

            // dpi now holds the change from the current multipliers, not the new multipliers
            // themselves.
            dpi.SubtractInPlace(pi);

            double lambda = 0.5;
            double pHq = p.DotProduct(HessianApproximation*p);
            double psi = pHq > 0 ? 1 : 0;

            // Update the penalty parameter
            double denominator = Math.Abs(penalty) < DefaultTolerance
                ? 0.0 : (2*(g.DotProduct(p) + 0.5*psi*pHq)/((1 - lambda)*penalty));
            // Since lambda is 0.5, the candidate is 4(g·p + 0.5·psi·pHq)/penalty. With g·p = -1,
            // pHq = 4 and penalty = 2, it is 2. Taking the maximum keeps mu from falling.
            mu = Math.Max(mu, denominator);

            // step length
            double eta = 1;

            // old merit function
            double baseF = EvaluatePhi(mu, x, pi, d);

            // Directional derivative of the merit function
            double Dphi = g.DotProduct(p) - mu*penalty;

            // new merit function
            double newF = EvaluatePhi(mu, x + p, pi + dpi, d + (d - phi));

            // The correction is tried only after ten iterations, and only when both the merit
            // value and the constraint norm rose over the previous accepted values.
            if (IterationsNeeded > 10 && newF > penaltyFunctionOld && penalty > penaltyOld)
            {
                // Second order correction
                // To outweigh the tendency of the step to move towards infeasibility before it moves towards
                // optimality, a second order correction can be added
                Vector<double> qs = nlp.GetModifiedConstraintValue(x + p, phi) - A.Transpose()*p;
                SetupProblem(hbProblem, qs);

                hbHqsCorrector.Solve();
                if (hbHqsCorrector.Status == AlgorithmStatus.Converged)
                {
                    hbHqsCorrector.Result.CopyTo(p);

                    // Re-evaluate Phi
                    newF = EvaluatePhi(mu, x + p, pi + dpi, d + (d - phi));
                }
            }

            // Backtracks until the merit value satisfies the sufficient-decrease condition baseF +
            // rho·eta·Dphi.
            while (newF > baseF + rho*eta*Dphi)
            {
                eta = beta*eta;
                newF = EvaluatePhi(mu, x + eta*p, pi + eta*dpi, d + eta*(d - phi));
            }

            // Save the current penalty function; needed to decide which correction step to use
            penaltyFunctionOld = newF;
            penaltyOld = penalty;

            Vector<double> q = null;

            // Take the step
            p.CopyTo(step).MultiplyInPlace(eta);
            // Once step holds eta·p, both the convergence test and the report error see the step
            // just taken.
            x.AddInPlace(step);
            // The multipliers move by the same fraction eta as x.
            dpi.MultiplyInPlace(eta);
            pi.AddInPlace(dpi);

            if (!hasHessian)
            {
                // q starts as -g_old + A·pi. After the later update adds g_new and subtracts A·pi,
                // the A·pi terms cancel and q is the gradient change.
                q = Vector.NegateInto<double>(g, null).AddInPlace(A*pi);
            }

            // Compute a new objective function value
            if (hasHessian)
            {
                objective = nlp.ObjectiveGradientAndHessian.Invoke(x, g, HessianApproximation);
                MakeHessianPositiveDefinite();
            }
            else
            {
                objective = nlp.ObjectiveAndGradient.Invoke(x, g);
            }

            nlp.GetConstraintValue(x, phi);

            // double.NaN in phi can cause problems with the following calculation
            penalty = nlp.GetL2Norm(phi);
            // A NaN norm is set to 0, so the next mu update treats the point as feasible.
            if (Elementary.IsNaN(penalty))
                penalty = 0.0;

            if (!hasHessian)
            {
                q.AddInPlace(g).SubtractProductInPlace(A, pi);

                Vector<double> s = step;
                // If any entry's magnitude exceeds 1e5, the model is reset to the identity before
                // updating.
                if (HessianApproximation.AbsoluteMax() > 1e5)
                {
                    HessianApproximation.SetToZero();
                    HessianApproximation.GetDiagonal().SetValue(1.0);
                }

                // Damped BFGS update of the Hessian approximation
                Vector<double> v = (HessianApproximation*s);
                // pHp is s'Bs and sq is s'q, the curvatures that choose the update branch.
                double pHp = s.DotProduct(v);
                double sq = s.DotProduct(q);
                double nu = 0.1 * eta * pHp;
                if (sq <= 0) // No Hessian update
                {
                }
                else if (sq < nu) // Damped Hessian update
                {
                    HessianApproximation.AddOuterProduct(-1 / pHp, v);
                    // theta blends q with Bs so the new s'r equals 0.9·pHp. For pHp = 10 and sq =
                    // 0.5, theta = 9/9.5 ≈ 0.947.
                    double theta = 0.9 * pHp / (pHp - sq);
                    Vector<double> r = q.MultiplyInPlace(theta).AddScaledInPlace(1 - theta, v);
                    HessianApproximation.AddOuterProduct(1 / s.DotProduct(r), r);
                }
                else
                {
                    // This is the standard BFGS form: B - vv'/pHp + qq'/sq.
                    HessianApproximation.AddOuterProduct(-1 / pHp, v);
                    HessianApproximation.AddOuterProduct(1 / sq, q);
                }
            }
        } // Iterate()

        protected override void Iterated()
        {
            base.Iterated();

            var report = (OptimizationSolutionReport)SolutionReport;
            report.Result = x;
            // The reported error is the largest absolute entry of the step just taken.
            report.Error = Vector.AbsoluteMax<double>(step);
            report.OptimalValue = objective;
        } // Iterated()

        private double GetObjectiveConvergence()
        {
            var delta = Math.Abs(objective - objectiveOld);
            return delta;
        } // GetObjectiveConvergence

        private double GetObjectiveDivergence()
        {
            var value = Math.Abs(objective);
            return value;
        } // GetObjectiveDivergence()
    } // class NormShiftSolver
}
