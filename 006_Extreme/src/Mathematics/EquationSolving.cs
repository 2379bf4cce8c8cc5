using Extreme.Mathematics.EquationSolvers;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Provides methods to solve equations and equations systems.
    /// </summary>
    public static class EquationSolving
    {
        #region GetEquationSolver

        /// <summary>
        /// Gets an equation solver for solving the equation, for which the left-hand side is equal to the result 
        /// of the target function and the right-hand side is zero.
        /// The solver is not started and the returned instance must be configured before running the
        /// <see cref="EquationSolver.Solve">Solve</see> method.
        /// </summary>
        /// <param name="targetFunction">The function that is either zero or has the same sign at both points.</param>
        /// <param name="initialGuess">The point at which the search for the root begins.</param>
        /// <returns>An equation solver instance.</returns>
        public static EquationSolver GetEquationSolver(RealFunction targetFunction, double initialGuess)
        {
            // No derivative is supplied, so it is approximated numerically from the target
            // function; each Newton-Raphson step then needs extra evaluations of the target
            // function.
            NewtonRaphsonSolver result = new NewtonRaphsonSolver(targetFunction, NumericalDifferentiation.CreateDelegate(targetFunction), initialGuess);
            return result;
        }

        /// <summary>
        /// Uses the supplied derivative instead of a numerical approximation, so each step avoids
        /// extra evaluations of the target function.
        /// </summary>
        public static EquationSolver GetEquationSolver(RealFunction targetFunction, RealFunction derivativeOfTargetFunction, double initialGuess)
        {
            NewtonRaphsonSolver result = new NewtonRaphsonSolver(targetFunction, derivativeOfTargetFunction, initialGuess);
            return result;
        }

        /// <summary>
        /// Returns a bracketing solver that searches between the two bounds instead of starting
        /// from a single guess.
        /// </summary>
        public static EquationSolver GetEquationSolver(RealFunction targetFunction, double lowerBound, double upperBound)
        {
            DekkerBrentSolver result = new DekkerBrentSolver(targetFunction, lowerBound, upperBound);
            return result;
        }

        #endregion
        #region Solve

        /// <summary>
        /// Solves an equation, for which the left-hand side is equal to the result 
        /// of the target function and the right-hand side is zero.
        /// </summary>
        /// <param name="targetFunction">The function that is either zero or has the same sign at both points.</param>
        /// <param name="initialGuess">The point at which the search for the root begins.</param>
        /// <returns>A numerical approximation to the root of the equation.</returns>
        public static double Solve(RealFunction targetFunction, double initialGuess)
        {
            // The derivative is approximated numerically, as in GetEquationSolver with a single
            // initial guess.
            NewtonRaphsonSolver solver = new NewtonRaphsonSolver(targetFunction, NumericalDifferentiation.CreateDelegate(targetFunction), initialGuess);
            solver.ThrowExceptionOnFailure = true;
            return solver.Solve();
        }

        public static double Solve(RealFunction targetFunction, RealFunction derivativeOfTargetFunction, double initialGuess)
        {
            NewtonRaphsonSolver solver = new NewtonRaphsonSolver(targetFunction, derivativeOfTargetFunction, initialGuess);
            solver.ThrowExceptionOnFailure = true;
            return solver.Solve();
        }

        /// <summary>
        /// The search is confined to the interval between lowerBound and upperBound.
        /// </summary>
        public static double Solve(RealFunction targetFunction, double lowerBound, double upperBound)
        {
            DekkerBrentSolver solver = new DekkerBrentSolver(targetFunction, lowerBound, upperBound);
            solver.ThrowExceptionOnFailure = true;
            return solver.Solve();
        }
        #endregion

        #region Solving systems of equations

        /// <summary>
        /// Returns a dogleg trust-region solver for a system; the caller supplies the gradients and
        /// must configure it before calling Solve.
        /// </summary>
        public static EquationSystemSolver GetEquationSolver(
            MultivariateRealFunction[] targetFunctions,
            FastMultivariateVectorFunction[] gradientOfTargetFunction,
            Vector initialGuess)
        {
            DoglegSystemSolver result = new DoglegSystemSolver(
                targetFunctions, gradientOfTargetFunction, initialGuess);
            return result;
        }

        public static GeneralVector SolveSystem(
            MultivariateRealFunction[] targetFunctions,
            Vector initialGuess)
        {
            // The separate functions are combined into one vector function, so the numerical
            // Jacobian below is built from the same object the solver evaluates.
            var multiVariateTargetFunction = FunctionFactory.RealFunctionsToFastVectorFunction(targetFunctions);

            DoglegSystemSolver result = new DoglegSystemSolver(
                multiVariateTargetFunction,
                NumericalDifferentiation.CreateJacobianDelegate(multiVariateTargetFunction),
                initialGuess);
            // Unlike the GetEquationSolver overloads, every Solve and SolveSystem overload sets
            // this flag, so a failed search raises an exception instead of returning a result
            // silently.
            result.ThrowExceptionOnFailure = true;
            return result.Solve();
        }

        /// <summary>
        /// Uses the supplied gradients of the target functions instead of building a numerical
        /// Jacobian.
        /// </summary>
        public static GeneralVector SolveSystem(
            MultivariateRealFunction[] targetFunctions,
            FastMultivariateVectorFunction[] gradientOfTargetFunctions,
            Vector initialGuess)
        {
            DoglegSystemSolver result = new DoglegSystemSolver(
                targetFunctions, gradientOfTargetFunctions, initialGuess);
            result.ThrowExceptionOnFailure = true;
            return result.Solve();
        }

        #endregion Solving systems of equations
    }
}
