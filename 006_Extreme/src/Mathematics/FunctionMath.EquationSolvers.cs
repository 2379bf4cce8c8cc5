using Extreme.Mathematics;
using Extreme.Mathematics.EquationSolvers;
using Extreme.Mathematics.LinearAlgebra;
using System;
using System.Diagnostics.Contracts;
using System.Linq;

namespace Extreme.Mathematics
{
    public static partial class FunctionMath
    {
        /// <summary>
        /// Creates an equation solver for the specified target function and
        /// initial guess using an unspecified algorithm.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function. This function must accept
        /// any real number and must be continuous.
        /// </param>
        /// <param name="initialGuess">
        /// An initial guess for the root of the equation, independent variable or
        /// parameter.
        /// </param>
        /// <returns>
        /// An <see cref="EquationSolver"/> object that can be used to find
        /// the root of the equation, or the true value of the independent
        /// variable or target parameter.
        /// </returns>
        public static EquationSolver GetEquationSolver(this Func<double, double> targetFunction, double initialGuess)
        {
            // Newton-Raphson with a numerical derivative.
            return new NewtonRaphsonSolver(targetFunction, targetFunction.GetNumericalDifferentiator(), initialGuess);
        }

        /// <summary>
        /// Creates a derived class of the <see cref="EquationSolver"/> class
        /// for the specified target function, derivative and initial guess.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function. This function must accept
        /// any real number and must be continuous.
        /// </param>
        /// <param name="derivativeOfTargetFunction">
        /// The function that calculates the derivative of the target function.
        /// </param>
        /// <param name="initialGuess">
        /// An initial guess for the root, independent variable or a model parameter
        /// for which we know some inequality constraints.
        /// </param>
        /// <returns>
        /// A <see cref="EquationSolver"/> object that can be used to find
        /// an estimate for the root.
        /// </returns>
        public static EquationSolver GetEquationSolver(this Func<double, double> targetFunction,
            Func<double, double> derivativeOfTargetFunction, double initialGuess)
        {
            // Newton-Raphson with the supplied derivative.
            return new NewtonRaphsonSolver(targetFunction, derivativeOfTargetFunction, initialGuess);
        }

        /// <summary>
        /// Creates an equation solver for the specified target function using an unspecified method.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="lowerBound">
        /// A lower bound for the root.
        /// </param>
        /// <param name="upperBound">
        /// An upper bound for the root.
        /// </param>
        /// <returns>
        /// An <see cref="EquationSolver"/> object that can be used to find
        /// an estimate for the root.
        /// </returns>
        public static EquationSolver GetEquationSolver(this Func<double, double> targetFunction, double lowerBound, double upperBound)
        {
            // A bracketing solver; the bounds are passed in the given order.
            return new DekkerBrentSolver(targetFunction, lowerBound, upperBound);
        }

        /// <summary>
        /// Returns an estimate of a root of a single-variable real-valued function
        /// near the specified initial guess.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function that has a numerical derivative. This function must accept
        /// any real number and must be continuous.
        /// </param>
        /// <param name="initialGuess">
        /// An initial guess for the location of the root.
        /// </param>
        /// <returns>
        /// A value that is an estimate of the root.
        /// </returns>
        public static double FindZero(this Func<double, double> targetFunction, double initialGuess)
        {
            // Newton-Raphson with a numerical derivative.
            NewtonRaphsonSolver solver = new NewtonRaphsonSolver(targetFunction, 
                targetFunction.GetNumericalDifferentiator(), initialGuess);
            // A failure to converge throws instead of returning a value.
            solver.ThrowExceptionOnFailure = true;

            // Solves and returns the root.
            double root = solver.Solve();
            return root;
        }

        /// <summary>
        /// Returns an estimate of a root of a single-variable real-valued function
        /// near the specified initial guess.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="derivativeOfTargetFunction">
        /// The <see cref="RealFunction"/> that represents
        /// the derivative of the function. This function must accept any valid input.
        /// </param>
        /// <param name="initialGuess">
        /// An initial guess for the location of the root.
        /// </param>
        /// <returns>
        /// A value that is an estimate of the root.
        /// </returns>
        public static double FindZero(this Func<double, double> targetFunction,
            Func<double, double> derivativeOfTargetFunction, double initialGuess)
        {
            // Newton-Raphson with the supplied derivative.
            NewtonRaphsonSolver solver = new NewtonRaphsonSolver(targetFunction,
                derivativeOfTargetFunction, initialGuess);
            // A failure to converge throws.
            solver.ThrowExceptionOnFailure = true;

            // Solves and returns the root.
            double root = solver.Solve();
            return root;
        }

        /// <summary>
        /// Returns an estimate of a root of a single-variable real-valued function
        /// on the specified interval.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function.
        /// </param>
        /// <param name="lowerBound">
        /// A lower bound for the location of the root.
        /// </param>
        /// <param name="upperBound">
        /// An upper bound for the location of the root.
        /// </param>
        /// <returns>
        /// A value that is an estimate of the root.
        /// </returns>
        public static double FindZero(this Func<double, double> targetFunction,
            double lowerBound, double upperBound)
        {
            // A bracketing solver on the given interval.
            DekkerBrentSolver solver = new DekkerBrentSolver(targetFunction,
                lowerBound, upperBound);
            // A failure to converge throws.
            solver.ThrowExceptionOnFailure = true;

            // Solves and returns the root.
            double root = solver.Solve();
            return root;
        }

        /// <summary>
        /// Returns a solver for systems of equations in several variables.
        /// </summary>
        /// <param name="targetFunction">
        /// A real-valued function that receives a vector and returns a vector.
        /// </param>
        /// <param name="jacobianFunction">
        /// A function that returns the Jacobian matrix of the target function.
        /// </param>
        /// <param name="initialGuess">
        /// The initial values for the unknowns.
        /// </param>
        /// <returns>
        /// An object derived from <see cref="EquationSystemSolver"/> that will act as the
        /// solver for the equation system.
        /// </returns>
        /// <remarks>
        /// <para>The <see cref="DoglegSystemSolver"/> type is a subclass of the <see cref="EquationSystemSolver"/> type.</para>
        /// </remarks>
        public static EquationSystemSolver GetEquationSolver(
            this Func<Vector<double>, Vector<double>, Vector<double>> targetFunction, 
            Func<Vector<double>, Matrix<double>, Matrix<double>> jacobianFunction,
            Vector<double> initialGuess)
        {
            // A dogleg solver with the supplied Jacobian.
            return new DoglegSystemSolver(targetFunction, jacobianFunction, initialGuess);
        }

        /// <summary>
        /// Returns a solver for systems of equations in several variables.
        /// </summary>
        /// <param name="targetFunctions">
        /// An array of real-valued functions in n dimensions.
        /// </param>
        /// <param name="gradientsOfTargetFunctions">
        /// An array of functions that return the gradients of the target functions.
        /// </param>
        /// <param name="initialGuess">
        /// The initial values for the unknowns.
        /// </param>
        /// <returns>
        /// An object derived from <see cref="EquationSystemSolver"/> that will act as the
        /// solver for the equation system.
        /// </returns>
        /// <remarks>
        /// <para>The <see cref="DoglegSystemSolver"/> type is a subclass of the <see cref="EquationSystemSolver"/> type.</para>
        /// </remarks>
        public static EquationSystemSolver GetEquationSolver(
            this Func<Vector<double>, double>[] targetFunctions, 
            Func<Vector<double>, Vector<double>, Vector<double>>[] gradientsOfTargetFunctions,
            Vector<double> initialGuess)
        {
            // A dogleg solver built from component functions and their gradients.
            return new DoglegSystemSolver(targetFunctions, gradientsOfTargetFunctions, initialGuess);
        }

        /// <summary>
        /// Returns an estimate of a zero of a function of several variables
        /// near the specified starting point.
        /// </summary>
        /// <param name="targetFunction">
        /// A function of several variables that models the function we wish to zero out.
        /// </param>
        /// <param name="initialGuess">
        /// The initial guess for the location of the zero.
        /// </param>
        /// <returns>
        /// An estimate for the location of the point where <paramref name="targetFunction"/>
        /// will be zero.
        /// </returns>
        public static Vector<double> FindZero(
            this Func<Vector<double>, Vector<double>, Vector<double>> targetFunction, Vector<double> initialGuess)
        {
            // A dogleg solver using a forward-difference Jacobian.
            DoglegSystemSolver solver = new DoglegSystemSolver(targetFunction,
                targetFunction.GetNumericalJacobian(), initialGuess);
            // A failure to converge throws.
            solver.ThrowExceptionOnFailure = true;

            // Solves and returns the zero.
            Vector<double> zero = solver.Solve();

            return zero;
        }

        /// <summary>
        /// Returns an estimate of a zero of a function of several variables
        /// near the specified starting point.
        /// </summary>
        /// <param name="targetFunction">
        /// A function of several variables that models the function we wish to zero out.
        /// </param>
        /// <param name="jacobianFunction">
        /// A function that returns the Jacobian of <paramref name="targetFunction"/>.
        /// </param>
        /// <param name="initialGuess">
        /// The initial guess for the location of the zero.
        /// </param>
        /// <returns>
        /// An estimate for the location of the point where <paramref name="targetFunction"/>
        /// will be zero.
        /// </returns>
        public static Vector<double> FindZero(
            this Func<Vector<double>, Vector<double>, Vector<double>> targetFunction, 
            Func<Vector<double>, Matrix<double>, Matrix<double>> jacobianFunction,
            Vector<double> initialGuess)
        {
            // A dogleg solver with the supplied Jacobian.
            DoglegSystemSolver solver = new DoglegSystemSolver(
                targetFunction, jacobianFunction, initialGuess);
            // A failure to converge throws.
            solver.ThrowExceptionOnFailure = true;

            // Solves and returns the zero.
            Vector<double> zero = solver.Solve();

            return zero;
        }

        /// <summary>
        /// Returns an estimate of a zero of a function of several variables
        /// near the specified starting point.
        /// </summary>
        /// <param name="targetFunctions">
        /// An array of real-valued functions in n dimensions.
        /// </param>
        /// <param name="initialGuess">
        /// The initial guess for the location of the zero.
        /// </param>
        /// <returns>
        /// An estimate for the location of the point where all the target functions
        /// will be zero.
        /// </returns>
        public static Vector<double> FindZero(this Func<Vector<double>, double>[] targetFunctions, 
            Vector<double> initialGuess)
        {
            // Joins the component functions into one vector function.
            Func<Vector<double>, Vector<double>, Vector<double>> totalFunction =
                targetFunctions.CombineFast();
            // A dogleg solver with a forward-difference Jacobian of the combined function.
            DoglegSystemSolver solver = new DoglegSystemSolver(
                totalFunction, totalFunction.GetNumericalJacobian(), initialGuess);
            // A failure to converge throws.
            solver.ThrowExceptionOnFailure = true;

           // Solves and returns the zero.
           return solver.Solve();
        }

        /// <summary>
        /// Returns an estimate of a zero of a function of several variables
        /// near the specified starting point.
        /// </summary>
        /// <param name="targetFunctions">
        /// An array of real-valued functions in n dimensions.
        /// </param>
        /// <param name="gradientOfTargetFunctions">
        /// An array of functions that produce the gradients of the target functions.
        /// </param>
        /// <param name="initialGuess">
        /// The initial guess for the location of the zero.
        /// </param>
        /// <returns>
        /// An estimate for the location of the point where all the target functions
        /// will be zero.
        /// </returns>
        public static Vector<double> FindZero(this Func<Vector<double>, double>[] targetFunctions,
            Func<Vector<double>, Vector<double>, Vector<double>>[] gradientOfTargetFunctions, 
            Vector<double> initialGuess)
        {
            // A dogleg solver from component functions and gradients.
            var solver = new DoglegSystemSolver(targetFunctions, gradientOfTargetFunctions, initialGuess);
            // A failure to converge throws.
            solver.ThrowExceptionOnFailure = true;

            // Solves and returns the zero.
            Vector<double> zero = solver.Solve();
            return zero;
        }
    }
}
