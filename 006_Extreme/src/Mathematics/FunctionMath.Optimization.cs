using System;
using System.Diagnostics.Contracts;
using Extreme.Mathematics.Optimization;

namespace Extreme.Mathematics
{
    public static partial class FunctionMath
    {
        #region Method for finding the minimum

        /// <summary>
        /// Creates an <see cref="OneDimensionalOptimizer"/> that can find the minimum of the specified
        /// objective function.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A real-valued function of one variable that is the objective function to minimize.
        /// </param>
        /// <returns>
        /// An <see cref="OneDimensionalOptimizer"/> that can be used to find the minimum of the
        /// given function.
        /// </returns>
        public static OneDimensionalOptimizer GetMinimizer(this Func<double, double> objectiveFunction)
        {
            // Brent minimizer; no bracket is set yet.
            return new BrentOptimizer(ExtremumType.Minimum)
            {
                ObjectiveFunction = objectiveFunction
            };
        }

        /// <summary>
        /// Creates an <see cref="OneDimensionalOptimizer"/> that can find the minimum of the specified
        /// objective function.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A real-valued function of one variable that is the objective function to minimize.
        /// </param>
        /// <param name="derivativeOfObjectiveFunction">
        /// A real-valued function of one variable that is the derivative of the objective function.
        /// </param>
        /// <returns>
        /// An <see cref="OneDimensionalOptimizer"/> that can be used to find the minimum of the
        /// given function.
        /// </returns>
        public static OneDimensionalOptimizer GetMinimizer(this Func<double, double> objectiveFunction,
            Func<double, double> derivativeOfObjectiveFunction)
        {
            // Brent minimizer that uses the supplied derivative.
            return new BrentDerivativeOptimizer(ExtremumType.Minimum)
            {
                ObjectiveFunction = objectiveFunction,
                DerivativeOfObjectiveFunction = derivativeOfObjectiveFunction
            };
        }

        /// <summary>
        /// Finds the minimum of a single-variable real-valued function on a given bracket
        /// using the Brent algorithm.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A <see cref="Func{double, double}"/> that represents the function for which the
        /// minimum is to be found. This function must accept
        /// any real number as its argument.
        /// </param>
        /// <param name="lowerBound">
        /// A lower bound for the minimum. This value must be within the domain of the function.
        /// </param>
        /// <param name="upperBound">
        /// An upper bound for the minimum. This value must be within the domain of the function.
        /// </param>
        /// <returns>
        /// The value of the minimum of the objective function on the specified interval.
        /// </returns>
        public static SolutionReport<double, double> FindMinimum(this Func<double, double> objectiveFunction,
            double lowerBound, double upperBound)
        {
            #region Preconditions

            // Contract.Requires is checked only when contracts are enabled at build time.
            Contract.Requires(objectiveFunction != null);

            #endregion Preconditions

            // Brent minimizer.
            BrentOptimizer optimizer = new BrentOptimizer(ExtremumType.Minimum)
            {
                ObjectiveFunction = objectiveFunction
            };

            // Searches for a bracket starting from the given bounds.
            optimizer.FindBracket(lowerBound, upperBound);

            // The result is read from the solution report.
            optimizer.FindExtremum();
            // The report describes the extremum found.
            return optimizer.SolutionReport;
        }

        /// <summary>
        /// Finds the minimum of a single-variable real-valued function using
        /// the Brent methiod.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A <see cref="Func{double, double}"/> that represents the function
        /// for which the minimum is to be found.
        /// This function must accept any real number as its argument.
        /// </param>
        /// <param name="initialGuess">
        /// An initial guess of the minimum. This value must be within the domain
        /// of the function but does not have to be an upper or lower bound.
        /// </param>
        /// <returns>
        /// The <see cref="SolutionReport{double, double}"/> that describes the solution.
        /// </returns>
        public static SolutionReport<double, double> FindMinimum(this Func<double, double> objectiveFunction,
            double initialGuess)
        {
            #region Preconditions

            // Checked only when contracts are enabled.
            Contract.Requires(objectiveFunction != null);
            
            #endregion Preconditions

            // Brent minimizer.
            BrentOptimizer optimizer = new BrentOptimizer(ExtremumType.Minimum)
            {
                ObjectiveFunction = objectiveFunction
            };
            // Searches for a bracket around the guess.
            optimizer.FindBracket(initialGuess);
            // The returned value is not used; the report is returned instead.
            double extremum = optimizer.FindExtremum();
            // The report describes the extremum found.
            return optimizer.SolutionReport;
        }
        #endregion

        #region Method for finding the maximum
        /// <summary>
        /// Creates an <see cref="OneDimensionalOptimizer"/> that can find the maximum of the specified
        /// objective function.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A real-valued function of one variable that is the objective function to maximize.
        /// </param>
        /// <returns>
        /// An <see cref="OneDimensionalOptimizer"/> that can be used to find the maximum of the
        /// given function.
        /// </returns>
        public static OneDimensionalOptimizer GetMaximizer(this Func<double, double> objectiveFunction)
        {
            // Brent maximizer.
            return new BrentOptimizer(ExtremumType.Maximum)
            {
                ObjectiveFunction = objectiveFunction
            };
        }

        /// <summary>
        /// Creates an <see cref="OneDimensionalOptimizer"/> that can find the maximum of the specified
        /// objective function.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A real-valued function of one variable that is the objective function to maximize.
        /// </param>
        /// <param name="derivativeOfObjectiveFunction">
        /// A real-valued function of one variable that is the derivative of the objective function.
        /// </param>
        /// <returns>
        /// An <see cref="OneDimensionalOptimizer"/> that can be used to find the maximum of the
        /// given function.
        /// </returns>
        public static OneDimensionalOptimizer GetMaximizer(this Func<double, double> objectiveFunction,
            Func<double, double> derivativeOfObjectiveFunction)
        {
            // Brent maximizer that uses the supplied derivative.
            return new BrentDerivativeOptimizer(ExtremumType.Maximum)
            {
                ObjectiveFunction = objectiveFunction,
                DerivativeOfObjectiveFunction = derivativeOfObjectiveFunction
            };
        }

        /// <summary>
        /// Finds the maximum of a single-variable real-valued function on a given bracket
        /// using the Brent methiod.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A <see cref="Func{double, double}"/> that represents the function for which the
        /// maximum is to be found. This function must accept
        /// any real number as its argument.
        /// </param>
        /// <param name="lowerBound">
        /// A lower bound for the maximum. This value must be within the domain of the function.
        /// </param>
        /// <param name="upperBound">
        /// An upper bound for the maximum. This value must be within the domain of the function.
        /// </param>
        /// <returns>
        /// The value of the maximum of the objective function on the specified interval.
        /// </returns>
        public static SolutionReport<double, double> FindMaximum(this Func<double, double> objectiveFunction,
            double lowerBound, double upperBound)
        {
            #region Preconditions

            // Checked only when contracts are enabled.
            Contract.Requires(objectiveFunction != null);

            #endregion Preconditions

            // Brent maximizer.
            BrentOptimizer optimizer = new BrentOptimizer(ExtremumType.Maximum)
            {
                ObjectiveFunction = objectiveFunction
            };

            // Searches for a bracket from the given bounds.
            optimizer.FindBracket(lowerBound, upperBound);

            // The result is read from the report.
            optimizer.FindExtremum();
            // The report describes the extremum found.
            return optimizer.SolutionReport;
        }

        /// <summary>
        /// Finds the maximum of a single-variable real-valued function using
        /// the Brent methiod.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A <see cref="Func{double, double}"/> that represents the function
        /// for which the maximum is to be found.
        /// This function must accept any real number as its argument.
        /// </param>
        /// <param name="initialGuess">
        /// An initial guess of the maximum. This value must be within the domain
        /// of the function but does not have to be an upper or lower bound.
        /// </param>
        /// <returns>
        /// The <see cref="SolutionReport{double, double}"/> that describes the solution.
        /// </returns>
        public static SolutionReport<double, double> FindMaximum(this Func<double, double> objectiveFunction,
            double initialGuess)
        {
            #region Preconditions

            // Checked only when contracts are enabled.
            Contract.Requires(objectiveFunction != null);
            
            #endregion Preconditions

            // Brent maximizer.
            BrentOptimizer optimizer = new BrentOptimizer(ExtremumType.Maximum)
            {
                ObjectiveFunction = objectiveFunction
            };
            // Searches for a bracket around the guess.
            optimizer.FindBracket(initialGuess);
            // The return value is unused.
            double extremum = optimizer.FindExtremum();
            // The report describes the extremum found.
            return optimizer.SolutionReport;
        }
        #endregion

        #region Multidimensional minimization

        /// <summary>
        /// Creates a <see cref="MultidimensionalOptimizer"/> that can find the minimum of the specified
        /// objective function.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A real-valued function of multiple variables that is the objective function to minimize.
        /// </param>
        /// <returns>
        /// A <see cref="MultidimensionalOptimizer"/> that can be used to find the minimum of the
        /// given function.
        /// </returns>
        public static MultidimensionalOptimizer GetMinimizer(this Func<Vector<double>, double> objectiveFunction)
        {
            #region Preconditions

            // Checked only when contracts are enabled.
            Contract.Requires(objectiveFunction != null);
            
            #endregion Preconditions

            // Quasi-Newton with a forward-difference gradient.
            return objectiveFunction.GetMinimizer(objectiveFunction.GetNumericalGradient());
        }

        /// <summary>
        /// Creates a <see cref="MultidimensionalOptimizer"/> that can find the minimum of the specified
        /// objective function.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A real-valued function of multiple variables that is the objective function to minimize.
        /// </param>
        /// <param name="gradientOfObjectiveFunction">
        /// A function that returns the gradient of the objective function.
        /// </param>
        /// <returns>
        /// A <see cref="MultidimensionalOptimizer"/> that can be used to find the minimum of the
        /// given function.
        /// </returns>
        public static MultidimensionalOptimizer GetMinimizer(this Func<Vector<double>, double> objectiveFunction,
            Func<Vector<double>, Vector<double>, Vector<double>> gradientOfObjectiveFunction)
        {
            #region Preconditions

            // Both delegates are required.
            Contract.Requires(objectiveFunction != null);
            Contract.Requires(gradientOfObjectiveFunction != null);

            #endregion Preconditions

            // Quasi-Newton minimizer with the supplied gradient.
            return new QuasiNewtonOptimizer()
            {
                ExtremumType = ExtremumType.Minimum,
                ObjectiveFunction = objectiveFunction,
                FastGradientFunction = gradientOfObjectiveFunction
            };
        }

        /// <summary>
        /// Finds the location of the minimum of a real-valued function of n variables
        /// near the specified point.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A function of multiple variables.
        /// </param>
        /// <param name="initialGuess">
        /// An initial guess about the location of the minimum.
        /// </param>
        /// <returns>
        /// The solution report of the minimization process.
        /// </returns>
        public static OptimizationSolutionReport FindMinimum(
            this Func<Vector<double>, double> objectiveFunction, Vector<double> initialGuess)
        {
            #region Preconditions

            // Checked only when contracts are enabled.
            Contract.Requires(objectiveFunction != null);
            
            #endregion Preconditions

            // Quasi-Newton with a numerical gradient.
            MultidimensionalOptimizer optimizer = 
                objectiveFunction.GetMinimizer();

            // Overwrite default initial guess
            optimizer.InitialGuess = initialGuess;

            // The result is read from the report.
            optimizer.FindExtremum();
            // The report describes the extremum found.
            return optimizer.SolutionReport;
        }

        /// <summary>
        /// Finds the location of the minimum of a real-valued function of n variables
        /// near the specified point.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A function of multiple variables.
        /// </param>
        /// <param name="gradientOfObjectiveFunction">
        /// A function of multiple variables.
        /// </param>
        /// <param name="initialGuess">
        /// An initial guess about the location of the minimum.
        /// </param>
        /// <returns>
        /// The solution report of the minimization process.
        /// </returns>
        public static OptimizationSolutionReport FindMinimum(
            this Func<Vector<double>, double> objectiveFunction,
            Func<Vector<double>, Vector<double>, Vector<double>> gradientOfObjectiveFunction,
            Vector<double> initialGuess)
        {
            #region Preconditions
            
            // Both delegates are required.
            Contract.Requires(objectiveFunction != null);
            Contract.Requires(gradientOfObjectiveFunction != null);

            #endregion Preconditions

            // Quasi-Newton with the supplied gradient.
            MultidimensionalOptimizer optimizer =
                objectiveFunction.GetMinimizer(gradientOfObjectiveFunction);

            // Overwrite default initial guess
            optimizer.InitialGuess = initialGuess;

            // The point is also in the report.
            Vector<double> point = optimizer.FindExtremum();
            // The report describes the extremum found.
            return optimizer.SolutionReport;
        }
        #endregion

        #region Multidimensional maximumization
        /// <summary>
        /// Creates a <see cref="MultidimensionalOptimizer"/> that can find the maximum of the specified
        /// objective function.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A real-valued function of multiple variables that is the objective function to maximize.
        /// </param>
        /// <returns>
        /// A <see cref="MultidimensionalOptimizer"/> that can be used to find the maximum of the
        /// given function.
        /// </returns>
        public static MultidimensionalOptimizer GetMaximizer(this Func<Vector<double>, double> objectiveFunction)
        {
            #region Preconditions

            // Checked only when contracts are enabled.
            Contract.Requires(objectiveFunction != null);
            
            #endregion Preconditions

            // Unlike the minimizer, this maximizer uses Powell's method, which needs no gradient.
            return new PowellOptimizer()
            {
                ExtremumType = ExtremumType.Maximum,
                ObjectiveFunction = objectiveFunction
            };
        }

        /// <summary>
        /// Creates a <see cref="MultidimensionalOptimizer"/> that can find the maximum of the specified
        /// objective function.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A real-valued function of multiple variables that is the objective function to maximize.
        /// </param>
        /// <param name="gradientOfObjectiveFunction">
        /// A function that returns the gradient of the objective function.
        /// </param>
        /// <returns>
        /// A <see cref="MultidimensionalOptimizer"/> that can be used to find the maximum of the
        /// given function.
        /// </returns>
        public static MultidimensionalOptimizer GetMaximizer(this Func<Vector<double>, double> objectiveFunction,
            Func<Vector<double>, Vector<double>, Vector<double>> gradientOfObjectiveFunction)
        {
            #region Preconditions

            // Both delegates are required.
            Contract.Requires(objectiveFunction != null);
            Contract.Requires(gradientOfObjectiveFunction != null);

            #endregion Preconditions

            // Quasi-Newton maximizer with the supplied gradient.
            return new QuasiNewtonOptimizer()
            {
                ExtremumType = ExtremumType.Maximum,
                ObjectiveFunction = objectiveFunction,
                FastGradientFunction = gradientOfObjectiveFunction
            };
        }

        /// <summary>
        /// Finds the location of the maximum of a real-valued function of n variables
        /// near the specified point.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A function of multiple variables.
        /// </param>
        /// <param name="initialGuess">
        /// An initial guess about the location of the maximum.
        /// </param>
        /// <returns>
        /// The solution report of the maximization process.
        /// </returns>
        /// <remarks>
        /// <para>
        /// This method uses Powell's method, which uses no derivative computations and is
        /// therefore robust against problem formulations that cause trouble for differentiation-based
        /// techniques. The price to pay for this is in the form of slower convergence, so this method
        /// should be reserved for those cases where Powell's method is appropriate.
        /// </para>
        /// </remarks>
        public static OptimizationSolutionReport FindMaximum(
            this Func<Vector<double>, double> objectiveFunction, Vector<double> initialGuess)
        {
            #region Preconditions

            // Checked only when contracts are enabled.
            Contract.Requires(objectiveFunction != null);
            
            #endregion Preconditions

            // Powell's method.
            MultidimensionalOptimizer optimizer = objectiveFunction.GetMaximizer();
            // The starting point for the search.
            optimizer.InitialGuess = initialGuess;

            // The point is also in the report.
            Vector<double> point = optimizer.FindExtremum();
            // The report describes the extremum found.
            return optimizer.SolutionReport;
        }

        /// <summary>
        /// Finds the location of the maximum of a real-valued function of n variables
        /// near the specified point.
        /// </summary>
        /// <param name="objectiveFunction">
        /// A function of multiple variables.
        /// </param>
        /// <param name="gradientOfObjectiveFunction">
        /// A function of multiple variables.
        /// </param>
        /// <param name="initialGuess">
        /// An initial guess about the location of the maximum.
        /// </param>
        /// <returns>
        /// The solution report of the maximization process.
        /// </returns>
        public static OptimizationSolutionReport FindMaximum(
            this Func<Vector<double>, double> objectiveFunction,
            Func<Vector<double>, Vector<double>, Vector<double>> gradientOfObjectiveFunction, Vector<double> initialGuess)
        {
            #region Preconditions

            // Both delegates are required.
            Contract.Requires(objectiveFunction != null);
            Contract.Requires(gradientOfObjectiveFunction != null);

            #endregion Preconditions

            // Quasi-Newton with the supplied gradient.
            MultidimensionalOptimizer optimizer = objectiveFunction.GetMaximizer(gradientOfObjectiveFunction);
            // The starting point for the search.
            optimizer.InitialGuess = initialGuess;

            // The point is also in the report.
            Vector<double> point = optimizer.FindExtremum();
            // The report describes the extremum found.
            return optimizer.SolutionReport;
        }
        #endregion

        #region "Utility methods"
        /// <summary>
        /// Joins scalar functions into one vector function; each call allocates a new result.
        /// </summary>
        public static Func<Vector<double>, Vector<double>> Combine(
            this Func<Vector<double>, double>[] functions)
        {
            // A fresh array on each call.
            return x =>
            {
                // One entry per function.
                double[] values = new double[functions.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    // Each function is evaluated once, in array order.
                    values[i] = functions[i](x);
                }
                // Converts the array to a vector.
                return (Vector<double>)values;
            };
        }

        /// <summary>
        /// Like Combine, but writes into a caller-supplied vector when one is given.
        /// </summary>
        public static Func<Vector<double>, Vector<double>, Vector<double>> CombineFast(
            this Func<Vector<double>, double>[] functions)
        {
            // A null values vector makes the closure allocate one.
            return (x, values) =>
            {
                // Sized from the function count.
                if (values == null)
                    values = Vector.Create<double>(functions.Length);
                // The loop follows the vector length, so a supplied vector must be exactly as long
                // as the array.
                for (int i = 0; i < values.Length; i++)
                {
                    // Each function is evaluated in array order.
                    values[i] = functions[i](x);
                }
                // Returns the same vector that was filled.
                return values;
            };
        }

        /// <summary>
        /// Stacks gradients as matrix rows; the gradient matrix must be supplied.
        /// </summary>
        public static Func<Vector<double>, Matrix<double>, Matrix<double>> CombineFast(
            this Func<Vector<double>, Vector<double>, Vector<double>>[] functions)
        {
            // A null gradient fails on the first row.
            return (x, gradient) =>
            {
                for (int i = 0; i < functions.Length; i++)
                {
                    // Each gradient is written into row i.
                    functions[i](x, gradient.GetRow(i));
                }
                // Returns the same matrix.
                return gradient;
            };
        }

        /// <summary>
        /// Stacks allocating gradient functions as matrix rows.
        /// </summary>
        public static Func<Vector<double>, Matrix<double>, Matrix<double>> CombineFast(
            this Func<Vector<double>, Vector<double>>[] functions)
        {
            // The matrix must be supplied.
            return (x, gradient) =>
            {
                for (int i = 0; i < functions.Length; i++)
                {
                    // Each result is copied into row i.
                    functions[i](x).CopyTo(gradient.GetRow(i));
                }
                // Returns the same matrix.
                return gradient;
            };
        }
        #endregion
    }
}
