#region Using directives
using System;
using System.ComponentModel;
using Extreme.Mathematics.EquationSolvers;
using Extreme.Mathematics.LinearAlgebra;
#endregion

namespace Extreme.Mathematics
{
    /// <summary>
    /// Provides methods for solving equations.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Use the FunctionMath class instead.")]
    public static class EquationSolving
    {
        /// <summary>
        /// Creates an equation solver to solve for a zero of a univariate function
        /// using an initial guess.
        /// </summary>
        /// <param name="targetFunction">The function for which to find a zero.</param>
        /// <param name="initialGuess">The initial guess for the solution.</param>
        /// <returns>
        /// An <see cref="EquationSolver"/> using the Newton-Raphson method
        /// to solve the equation.
        /// </returns>
        /// <remarks>
        /// <para>
        /// Use the <paramref name="initialGuess"/> argument to specify
        /// an initial guess for the solution. This should typically be close to
        /// the expected solution.
        /// </para>
        /// <para>
        /// The gradient is evaluated numerically. You can use an overload of this method
        /// to specify an analytic gradient.
        /// </para>
        /// </remarks>
        public static EquationSolver GetEquationSolver(
            Func<double, double> targetFunction, double initialGuess)
        {
            // The derivative is approximated by numerical differentiation of the target function,
            // so each Newton step costs extra function evaluations compared with the
            // analytic-derivative overload.
            var result = new NewtonRaphsonSolver(targetFunction, NumericalDifferentiation.CreateDelegate(targetFunction), initialGuess);
            return result;
        }

        /// <summary>
        /// Creates an equation solver to solve for a zero of a univariate function
        /// using an initial guess and an analytic gradient.
        /// </summary>
        /// <param name="targetFunction">The function for which to find a zero.</param>
        /// <param name="derivativeOfTargetFunction">
        /// The algorithm to calculate the derivative of the function.
        /// </param>
        /// <param name="initialGuess">The initial guess for the solution.</param>
        /// <returns>
        /// An <see cref="EquationSolver"/> using the Newton-Raphson method
        /// to solve the equation.
        /// </returns>
        /// <remarks>
        /// <para>
        /// Use the <paramref name="initialGuess"/> argument to specify
        /// an initial guess for the solution. This should typically be close to
        /// the expected solution.
        /// </para>
        /// <para>
        /// The partial derivatives (gradient) must be specified using
        /// the third function pointer.
        /// </para>
        /// </remarks>
        public static EquationSolver GetEquationSolver(
            Func<double, double> targetFunction,
            Func<double, double> derivativeOfTargetFunction,
            double initialGuess)
        {
            // The supplied derivative is used as given; if it does not match the target function,
            // the Newton steps head in the wrong direction and the solver may fail to converge.
            var result = new NewtonRaphsonSolver(targetFunction, derivativeOfTargetFunction, initialGuess);
            return result;
        }

        /// <summary>
        /// Creates an equation solver to solve for a zero of a function
        /// over an interval.
        /// </summary>
        /// <param name="targetFunction">
        /// The function for which to find a zero.
        /// </param>
        /// <param name="lowerBound">The lower bound of the interval.</param>
        /// <param name="upperBound">The upper bound of the interval.</param>
        /// <returns>
        /// An <see cref="EquationSolver"/> using a bracketing method
        /// to solve the equation.
        /// </returns>
        /// <remarks>
        /// Use the <paramref name="lowerBound"/> and
        /// <paramref name="upperBound"/> arguments to specify
        /// an interval for the subject variable in which a
        /// solution is known to exist.
        /// </remarks>
        public static EquationSolver GetEquationSolver(
            Func<double, double> targetFunction,
            double lowerBound, double upperBound)
        {
            // A bracketing solver needs the interval to contain a zero; the bounds are passed
            // through unchecked here, so any bracket validation happens inside the solver.
            var result = new DekkerBrentSolver(targetFunction, lowerBound, upperBound);
            return result;
        }

        /// <summary>
        /// Solves for a zero of a univariate function using an initial guess.
        /// </summary>
        /// <param name="targetFunction">
        /// The function whose zero is sought.
        /// </param>
        /// <param name="initialGuess">The initial guess for the solution.</param>
        /// <returns>
        /// A <c>double</c> value that is a zero of the input function.
        /// </returns>
        /// <remarks>
        /// Use the <paramref name="initialGuess"/> argument to specify
        /// an initial guess for the solution. This should typically be close to
        /// the expected solution.
        /// </remarks>
        public static double Solve(
            Func<double, double> targetFunction,
            double initialGuess)
        {
            // Same construction as the matching GetEquationSolver overload, except that this
            // method runs the solver to completion and returns only the value.
            var solver = new NewtonRaphsonSolver(targetFunction, NumericalDifferentiation.CreateDelegate(targetFunction), initialGuess);
            // Without this flag a non-converging solve would still return a value, and callers of
            // this method could not tell it apart from a real zero; with it, failure surfaces as
            // an exception.
            solver.ThrowExceptionOnFailure = true;
            return solver.Solve();
        }

        /// <summary>
        /// Solves for a zero of a univariate function given its analytic
        /// derivative.
        /// </summary>
        /// <param name="targetFunction">
        /// The function whose zero is sought.
        /// </param>
        /// <param name="derivativeOfTargetFunction">
        /// The derivative of the function.
        /// </param>
        /// <param name="initialGuess">The initial guess for the solution.</param>
        /// <returns>
        /// A <c>double</c> value that is a zero of the input function.
        /// </returns>
        /// <remarks>
        /// Use the <paramref name="initialGuess"/> argument to specify
        /// an initial guess for the solution. This should typically be close to
        /// the expected solution.
        /// </remarks>
        public static double Solve(
            Func<double, double> targetFunction,
            Func<double, double> derivativeOfTargetFunction,
            double initialGuess)
        {
            // Uses the caller's analytic derivative, so no numerical differentiation is performed.
            var solver = new NewtonRaphsonSolver(targetFunction, derivativeOfTargetFunction, initialGuess);
            // Failure to converge is reported by throwing, because the returned double carries no
            // status.
            solver.ThrowExceptionOnFailure = true;
            return solver.Solve();
        }

        /// <summary>
        /// Solves for a zero of a function over an interval.
        /// </summary>
        /// <param name="targetFunction">
        /// The function whose zero is sought.
        /// </param>
        /// <param name="lowerBound">
        /// The lower bound of the interval in which a zero is known to exist.
        /// </param>
        /// <param name="upperBound">
        /// The upper bound of the interval in which a zero is known to exist.
        /// </param>
        /// <returns>
        /// A <c>double</c> value that is a zero of the input function.
        /// </returns>
        /// <remarks>
        /// Use the <paramref name="lowerBound"/> and
        /// <paramref name="upperBound"/> arguments to specify
        /// an interval for the subject variable in which a
        /// solution is known to exist.
        /// </remarks>
        public static double Solve(
            Func<double, double> targetFunction,
            double lowerBound, double upperBound)
        {
            // The solver is run directly on the given interval; whatever the solver does when the
            // function has the same sign at both ends surfaces from Solve below.
            var solver = new DekkerBrentSolver(targetFunction, lowerBound, upperBound);
            // Throws on failure, so a returned value always comes from a successful solve.
            solver.ThrowExceptionOnFailure = true;
            return solver.Solve();
        }
        /// <summary>
        /// Creates an equation solver to solve for a zero of a vector function.
        /// </summary>
        /// <param name="targetFunctions">The functions for which to find a
        /// common zero.</param>
        /// <param name="gradientOfTargetFunction">The function that calculates the
        /// gradient of the <paramref name="targetFunctions"/>.</param>
        /// <param name="initialGuess">
        /// The initial guess for the solution.
        /// </param>
        /// <returns>
        /// An <see cref="EquationSystemSolver"/> using the Dogleg method
        /// to solve the equation.
        /// </returns>
        /// <remarks>
        /// <para>
        /// Use the <paramref name="initialGuess"/> argument to specify
        /// an initial guess for the solution. This should typically be close to
        /// the expected solution.
        /// </para>
        /// <para>
        /// The gradients (Jacobians) are specified using the third function
        /// pointer.
        /// </para>
        /// </remarks>
        public static EquationSystemSolver GetEquationSolver(
            Func<Vector, double>[] targetFunctions,
            Func<Vector, Vector, Vector>[] gradientOfTargetFunction,
            Vector initialGuess)
        {
            // Each target function is paired with a gradient delegate, so the two arrays are
            // expected to have matching lengths and order.
            var result =
                new DoglegSystemSolver(targetFunctions, gradientOfTargetFunction, initialGuess);
            return result;
        }

        /// <summary>
        /// Solves simultaneously for zeroes of vector functions given an
        /// initial guess.
        /// </summary>
        /// <param name="targetFunctions">The functions for which to find a
        /// common zero.</param>
        /// <param name="initialGuess">
        /// The initial guess for the solution.
        /// </param>
        /// <returns>
        /// A <see cref="Vector"/> representing the solution.
        /// </returns>
        /// <remarks>
        /// Use the <paramref name="initialGuess"/> argument to specify
        /// an initial guess for the solution. This should typically be close to
        /// the expected solution.
        /// </remarks>
        public static DenseVector SolveSystem(
            Func<Vector, double>[] targetFunctions,
            Vector initialGuess)
        {
            // The separate scalar functions are merged into one vector-valued function so that a
            // single Jacobian can be formed numerically from it.
            var combinedFunction = FunctionMath.CombineFast(targetFunctions);

            // The Jacobian comes from numerical differentiation of the combined function, so every
            // iteration costs extra evaluations of all target functions.
            var solver =
                new DoglegSystemSolver(combinedFunction,
                    NumericalDifferentiation.CreateJacobianDelegate(
                        combinedFunction), initialGuess);
            // The returned vector has no status flag, so non-convergence must be reported by an
            // exception.
            solver.ThrowExceptionOnFailure = true;
            return solver.Solve();
        }

        /// <summary>
        /// Solves simultaneously for zeroes of vector functions given its
        /// analytic gradient.
        /// </summary>
        /// <param name="targetFunctions">The functions for which to find
        /// a common zero.</param>
        /// <param name="gradientOfTargetFunctions">The algorithms to calculate
        /// the Jacobian (gradient matrix) of the <paramref name="targetFunctions"/>.</param>
        /// <param name="initialGuess">
        /// The initial guess for the solution.
        /// </param>
        /// <returns>
        /// A <see cref="Vector"/> representing the solution.
        /// </returns>
        /// <remarks>
        /// Use the <paramref name="initialGuess"/> argument to specify
        /// an initial guess for the solution. This should typically be close to
        /// the expected solution.
        /// </remarks>
        public static DenseVector SolveSystem(
            Func<Vector, double>[] targetFunctions,
            Func<Vector, Vector, Vector>[] gradientOfTargetFunctions,
            Vector initialGuess)
        {
            // The analytic gradients are passed through unchanged; the functions and gradients are
            // matched up by their position in the arrays.
            var solver =
                new DoglegSystemSolver(targetFunctions, gradientOfTargetFunctions, initialGuess);
            solver.ThrowExceptionOnFailure = true;
            return solver.Solve();
        }
    }
}
