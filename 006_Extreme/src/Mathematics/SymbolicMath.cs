using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using System.Reflection;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.EquationSolvers;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Contains symbolic routines.
    /// </summary>
    public static partial class SymbolicMath
    {
        /// <summary>
        /// Lazily filled table of symbolic derivatives, indexed first by zero-based argument
        /// position and then by method. Slot 0 holds derivatives with respect to the first
        /// argument, slot 1 with respect to the second. The array only grows, never shrinks.
        /// </summary>
        private static Dictionary<MethodInfo, LambdaExpression>[] derivatives;
        /// <summary>
        /// Only the overload taking a Func&lt;double, double&gt; and a double is bound here. The
        /// numerical fallback in TryGetSymbolicOrNumericalDerivative emits calls to it, so it must
        /// stay in step with that expression shape.
        /// </summary>
        private static readonly MethodInfo derivativeMethod = typeof(FunctionMath).GetMethod("Derivative", new Type[] { typeof(Func<double, double>), typeof(double) });
        /// <summary>
        /// Calls to this method are recognized by reference. The simplifier expands them into
        /// loops, and the analyzer wraps them as summations, so any overload with a different
        /// signature is treated as an ordinary call.
        /// </summary>
        internal static readonly MethodInfo sumMethod = typeof(FunctionMath).GetMethod("Sum", new Type[] { typeof(Func<int, double>), typeof(int), typeof(int) });
        /// <summary>
        /// This is looked up by name alone, so it fails with an ambiguity exception at type
        /// initialization if FunctionMath ever gains a second Product overload.
        /// </summary>
        internal static readonly MethodInfo productMethod = typeof(FunctionMath).GetMethod("Product");
        /// <summary>
        /// The analyzer compares against this MethodInfo to recognize x[i] reads on the variable
        /// vector. Only calls that bind to this exact indexer are treated as variables of
        /// differentiation.
        /// </summary>
        private static readonly MethodInfo vectorGetItemMethod = typeof(Vector<double>).GetMethod("get_Item", new Type[] { typeof(int) });
        private static readonly MethodInfo vectorSetItemMethod = typeof(Vector<double>).GetMethod("set_Item", new Type[] { typeof(int), typeof(double) });
        private static readonly MethodInfo matrixGetItemMethod = typeof(Matrix<double>).GetMethod("get_Item", new Type[] { typeof(int), typeof(int) });
        private static readonly MethodInfo matrixSetItemMethod = typeof(Matrix<double>).GetMethod("set_Item", new Type[] { typeof(int), typeof(int), typeof(double) });
        private static readonly MethodInfo vectorGetValueMethod = typeof(Vector<double>).GetMethod("GetValue", new Type[] { typeof(int) });
        private static readonly MethodInfo vectorSetValueMethod = typeof(Vector<double>).GetMethod("SetValue", new Type[] { typeof(double), typeof(int) });
        /// <summary>
        /// This resolves to the same indexer getter as matrixGetItemMethod, so either field can be
        /// used interchangeably.
        /// </summary>
        private static readonly MethodInfo matrixGetValueMethod = typeof(Matrix<double>).GetMethod("get_Item", new Type[] { typeof(int), typeof(int) });
        private static readonly MethodInfo matrixSetValueMethod = typeof(Matrix<double>).GetMethod("set_Item", new Type[] { typeof(int), typeof(int), typeof(double) });

        #region Public methods

        /// <summary>
        /// Simplifies a lambda expression.
        /// </summary>
        /// <typeparam name="T">The type of the expression.</typeparam>
        /// <param name="lambda">The expression to simplify.</param>
        /// <returns>The simplified expression.</returns>
        public static Expression<T> Simplify<T>(Expression<T> lambda)
        {
            var visitor = new ExpressionSimplifier();
            // The cast assumes the visitor returns a lambda of the same delegate type.
            // ExpressionSimplifier does not override VisitLambda, so the base visitor rebuilds the
            // lambda with its original type.
            return (Expression<T>)visitor.Visit(lambda);
        }

        internal static Expression<Func<double, double>> GetDerivativeExpression(Expression<Func<double, double>> function)
        {
            return SymbolicDifferentiator.CreateDerivativeExpression(function);
        }

        internal static Expression Differentiate(Expression expression, ParameterExpression[] variables, ParameterExpression derivative)
        {
            return SymbolicDifferentiator.CreatePartialDerivativesExpression(expression, variables, derivative);
        }

        #region Derivatives

        /// <summary>
        /// Gets the symbolic derivative of the specified function.
        /// </summary>
        /// <param name="targetFunction">The function for which the derivative is sought.</param>
        /// <returns>The derivative of the function with respect to its variable.</returns>
        public static Func<double, double> GetDerivative(Expression<Func<double, double>> targetFunction)
        {
            Extreme.Condition.RequireNotNull(targetFunction, "targetFunction");

            // The symbolic pipeline runs on every call and the result is compiled each time.
            // Callers that evaluate repeatedly should cache the returned delegate.
            var derivativeExpression = SymbolicDifferentiator.CreateDerivativeExpression(targetFunction);
            return derivativeExpression.Compile();
        }

        /// <summary>
        /// Gets the symbolic derivative of the specified function and its function value.
        /// </summary>
        /// <param name="targetFunction">The function for which the derivative is sought.</param>
        /// <returns>A function that computes the derivative and value at a specific point.</returns>
        public static FunctionWithDerivative GetValueAndDerivative(Expression<Func<double, double>> targetFunction)
        {
            Extreme.Condition.RequireNotNull(targetFunction, "targetFunction");

            var derivativeExpression = SymbolicDifferentiator.CreateValueAndDerivativeExpression(targetFunction);
            return derivativeExpression.Compile();
        }

        /// <summary>
        /// Gets the symbolic gradient of the specified function.
        /// </summary>
        /// <param name="function">
        /// The scalar-valued multidimensional function of which the gradient is sought.
        /// </param>
        /// <returns>The gradient of the function with respect to its variable vector.</returns>
        public static Func<Vector<double>, Vector<double>, Vector<double>> GetGradient(Expression<Func<Vector<double>, double>> function)
        {
            // Unlike GetDerivative, there is no null check here, so a null function fails inside
            // the differentiator.
            var gradientExpression = SymbolicDifferentiator.CreateGradientExpression(function);
            return gradientExpression.Compile();
        }

        internal static Expression<Func<Vector<double>, Vector<double>, Vector<double>>> GetGradientExpression(Expression<Func<Vector<double>, double>> function)
        {
            return SymbolicDifferentiator.CreateGradientExpression(function);
        }

        internal static Expression<Func<Vector<double>, Vector<double>>> GetGradientOnlyExpression(Expression<Func<Vector<double>, double>> function)
        {
            return SymbolicDifferentiator.CreateGradientOnlyExpression(function);
        }

        /// <summary>
        /// Gets the symbolic gradient of the specified function and its function value.
        /// </summary>
        /// <param name="function">
        /// The scalar-valued multidimensional function of which the gradient is sought.
        /// </param>
        /// <returns>A function that computes the function value and gradient.</returns>
        public static Func<Vector<double>, Vector<double>, double> GetFunctionAndGradient(Expression<Func<Vector<double>, double>> function)
        {
            var gradientExpression = SymbolicDifferentiator.CreateFunctionAndGradientExpression(function);
            return gradientExpression.Compile();
        }

        /// <summary>
        /// The succeeded flag is false when some constant-position variable received a non-constant
        /// derivative term. It is not an error flag, because the returned delegate is still valid.
        /// </summary>
        internal static Func<Vector<double>, Vector<double>, double> GetFunctionAndGradient(Expression<Func<Vector<double>, double>> function, out bool succeeded)
        {
            return SymbolicDifferentiator.CreateFunctionAndGradientExpression(function, out succeeded).Compile();
        }

        /// <summary>
        /// Gets the symbolic Jacobian of the specified vector-valued functions.
        /// </summary>
        /// <param name="functions">
        /// The scalar-valued multidimensional functions of which the Jacobian is sought.
        /// </param>
        /// <returns>The Jacobian of the function with respect to its variable vector.</returns>
        public static Func<Vector<double>, Matrix<double>, Matrix<double>> GetJacobian(IEnumerable<Expression<Func<Vector<double>, double>>> functions)
        {
            var jacobianExpression = SymbolicDifferentiator.CreateJacobianExpression(functions);
            return jacobianExpression.Compile();
        }

        /// <summary>
        /// Gets the symbolic Jacobian of the specified vector-valued functions.
        /// </summary>
        /// <param name="functions">
        /// The scalar-valued multidimensional functions of which the Jacobian is sought.
        /// </param>
        /// <returns>The Jacobian of the function with respect to its variable vector.</returns>
        public static Func<Vector<double>, Matrix<double>, Matrix<double>> GetJacobian(params Expression<Func<Vector<double>, double>>[] functions)
        {
            var jacobianExpression = SymbolicDifferentiator.CreateJacobianExpression(functions);
            return jacobianExpression.Compile();
        }

        /// <summary>
        /// This wraps the Jacobian so that a null matrix argument is replaced by a new matrix with
        /// functions.Length rows and variableCount columns. A non-null matrix is used as given, and
        /// its size is not checked.
        /// </summary>
        internal static Func<Vector<double>, Matrix<double>, Matrix<double>> GetJacobian(int variableCount, Expression<Func<Vector<double>, double>>[] functions)
        {
            var expression = SymbolicDifferentiator.CreateJacobianExpression(functions);

            var jParameter = expression.Parameters[1];
            var i = Expression.Constant(variableCount);
            var n = Expression.Constant(functions.Length);

            // Taking the method group through a typed delegate picks the (int, int) overload of
            // Matrix.Create without a string lookup.
            Func<int, int, Matrix<double>> a2 = Matrix.Create<double>;
            var initMethod = a2.Method;

            // The null check must come before the body, because the body only reads and writes the
            // matrix through its indexer and never allocates it.
            var createJExpression = Expression.Block(
                Expression.IfThen(
                    Expression.Equal(jParameter, Expression.Constant(null, typeof(Matrix<double>))),
                    Expression.Assign(jParameter, Expression.Call(initMethod, n, i))),
                expression.Body);

            // The original parameters are reused so that the body's references to the matrix
            // parameter bind to the reassigned one.
            return Expression.Lambda<Func<Vector<double>, Matrix<double>, Matrix<double>>>(createJExpression, expression.Parameters).Compile();
        }

        #endregion // Derivatives

        #region Numerical methods

        /// <summary>
        /// Gets a Newton-Raphson solver for solving the equation F(x) = 0.
        /// </summary>
        /// <param name="targetFunction">
        /// The target function F.
        /// </param>
        /// <param name="initialGuess">
        /// The initial guess for the value of x.
        /// </param>
        /// <returns>A Newton-Raphson equation solver that can be used to solve F(x) = 0.</returns>
        public static EquationSolver GetEquationSolver(Expression<Func<double, double>> targetFunction, double initialGuess)
        {
            // The target function is compiled here and then again inside GetDerivative's pipeline.
            // The two delegates are independent.
            return new NewtonRaphsonSolver(
                targetFunction.Compile(),
                SymbolicMath.GetDerivative(targetFunction),
                initialGuess);
        }

        /// <summary>
        /// Gets a Dekker-Brent solver for solving the equation F(x) = 0.
        /// </summary>
        /// <param name="targetFunction">
        /// The target function F.
        /// </param>
        /// <param name="lowerBound">
        /// The lower bound for the value of x.
        /// </param>
        /// <param name="upperBound">
        /// The upper bound for the value of x.
        /// </param>
        /// <returns>A Dekker-Brent equation solver that can be used to solve F(x) = 0.</returns>
        public static EquationSolver GetEquationSolver(Expression<Func<double, double>> targetFunction, double lowerBound, double upperBound)
        {
            // No derivative is needed for Dekker-Brent, so the expression is only compiled. The
            // bounds are expected to bracket a sign change, as the solver requires.
            return new DekkerBrentSolver(
                targetFunction.Compile(),
                lowerBound,
                upperBound);
        }

        /// <summary>
        /// Finds a zero of the specified function by applying the Newton-Raphson method to its derivative.
        /// </summary>
        /// <param name="targetFunction">The function of which to find the derivative.</param>
        /// <param name="initialGuess">An initial guess as to the location of the desired zero.</param>
        /// <returns>The zero of the specified function as found by the Newton-Raphson method.</returns>
        public static double FindZero(
            Expression<Func<double, double>> targetFunction,
            double initialGuess)
        {
            var solver = new NewtonRaphsonSolver(
                targetFunction.Compile(),
                SymbolicMath.GetDerivative(targetFunction),
                initialGuess);
            // Without this flag the solver reports failure through its status instead of throwing.
            // FindZero always throws so that it never returns an unconverged value silently.
            solver.ThrowExceptionOnFailure = true;
            double result = solver.Solve();
            return result;
        }

        /// <summary>
        /// Finds a zero of the specified function by applying the Dekker-Brent method.
        /// </summary>
        /// <param name="targetFunction">The function of which to find the zero.</param>
        /// <param name="lowerBound">A lower bound for the desired zero.</param>
        /// <param name="upperBound">An upper bound for the desired zero.</param>
        /// <returns>The zero of the specified function as found by the Dekker-Brent method.</returns>
        public static double FindZero(
            Expression<Func<double, double>> targetFunction,
            double lowerBound,
            double upperBound)
        {
            var solver = new DekkerBrentSolver(
                targetFunction.Compile(),
                lowerBound,
                upperBound);
            solver.ThrowExceptionOnFailure = true;
            double result = solver.Solve();
            return result;
        }

        /// <summary>
        /// Gets a Newton-like solver, using the dogleg method, for solving the system of equations F(x) = 0.
        /// </summary>
        /// <param name="targetFunctions">
        /// The target functions F. There must be one component F[i] for each component x[i] of x.
        /// </param>
        /// <param name="initialGuess">The initial guess for the value of x.</param>
        /// <returns>A dogleg equation system solver that can be used to solve F(x) = 0.</returns>
        public static EquationSystemSolver GetEquationSolver(Expression<Func<Vector<double>, double>>[] targetFunctions, Vector<double> initialGuess)
        {
            // Each component is compiled and differentiated separately. The gradient delegate i
            // corresponds to row i of the system's Jacobian, so the order of targetFunctions must
            // be kept.
            var compiledTargetFunctions = targetFunctions.Select(f => f.Compile()).ToArray();
            var gradients = targetFunctions.Select(f => SymbolicMath.GetGradient(f)).ToArray();
            return new DoglegSystemSolver(compiledTargetFunctions, gradients, initialGuess);
        }

        /// <summary>
        /// Finds a solution to a system of equations using the dogleg method.
        /// </summary>
        /// <param name="targetFunctions">The functions that must all simultaneously be zero.</param>
        /// <param name="initialGuess">An initial guess as to the location of the desired solution.</param>
        /// <returns>The solution of the specified system of equations as found by the dogleg method.</returns>
        public static Vector<double> FindZero(Expression<Func<Vector<double>, double>>[] targetFunctions, Vector<double> initialGuess)
        {
            var compiledTargetFunctions = targetFunctions.Select(f => f.Compile()).ToArray();
            var gradients = targetFunctions.Select(f => SymbolicMath.GetGradient(f)).ToArray();
            var solver = new DoglegSystemSolver(compiledTargetFunctions, gradients, initialGuess);
            solver.ThrowExceptionOnFailure = true;
            Vector<double> result = solver.Solve();
            return result;
        }

        #endregion // Numerical methods

        #region Optimization

        /// <summary>
        /// Gets a univariate minimizer of the specified function.
        /// </summary>
        /// <param name="objectiveFunction">The function to be minimized.</param>
        /// <returns>An object that can be used to find the minimum of the specified function.</returns>
        public static OneDimensionalOptimizer GetMinimizer(Expression<Func<double, double>> objectiveFunction)
        {
            return new BrentDerivativeOptimizer(ExtremumType.Minimum)
            {
                ObjectiveFunction = objectiveFunction.Compile(),
                DerivativeOfObjectiveFunction = SymbolicMath.GetDerivative(objectiveFunction),
            };

        }

        /// <summary>
        /// Find the minimizer of a univariate function .
        /// </summary>
        /// <param name="objectiveFunction">The function to be minimized.</param>
        /// <param name="lowerBound">The lower bound of the arguments.</param>
        /// <param name="upperBound">The upper bound of the arguments.</param>
        /// <returns>The default solution report.</returns>
        public static SolutionReport<double, double> FindMinimum(Expression<Func<double, double>> objectiveFunction, double lowerBound, double upperBound)
        {
            // In this method the derivative is assigned after the initializer, while the other
            // methods set it inside the initializer. Either way it is in place before FindBracket
            // runs.
            var optimizer = new BrentDerivativeOptimizer(ExtremumType.Minimum)
            {
                ObjectiveFunction = objectiveFunction.Compile(),
            };
            optimizer.DerivativeOfObjectiveFunction = SymbolicMath.GetDerivative(objectiveFunction);
            // The bracket must be established before FindExtremum. The bounds only seed the
            // bracket search.
            optimizer.FindBracket(lowerBound, upperBound);
            // The returned value is unused. Callers read the extremum from SolutionReport.
            double result = optimizer.FindExtremum();
            return optimizer.SolutionReport;
        }

        /// <summary>
        /// Gets a univariate maximizer of the specified function.
        /// </summary>
        /// <param name="objectiveFunction">The function to be maximized.</param>
        /// <returns>An object that can be used to find the maximum of the specified function.</returns>
        public static OneDimensionalOptimizer GetMaximizer(Expression<Func<double, double>> objectiveFunction)
        {
            return new BrentDerivativeOptimizer(ExtremumType.Maximum)
            {
                ObjectiveFunction = objectiveFunction.Compile(),
                DerivativeOfObjectiveFunction = SymbolicMath.GetDerivative(objectiveFunction),
            };
        }

        /// <summary>
        /// Find the maximizer of a univariate function.
        /// </summary>
        /// <param name="objectiveFunction">The function to be maximized.</param>
        /// <param name="lowerBound">The lower bound of the arguments.</param>
        /// <param name="upperBound">The upper bound of the arguments.</param>
        /// <returns>The default solution report.</returns>
        public static SolutionReport<double, double> FindMaximum(Expression<Func<double, double>> objectiveFunction, double lowerBound, double upperBound)
        {
            var optimizer = new BrentDerivativeOptimizer(ExtremumType.Maximum)
            {
                ObjectiveFunction = objectiveFunction.Compile(),
                DerivativeOfObjectiveFunction = SymbolicMath.GetDerivative(objectiveFunction),
            };
            optimizer.FindBracket(lowerBound, upperBound);
            double result = optimizer.FindExtremum();
            return optimizer.SolutionReport;
        }

        /// <summary>
        /// Find the maximizer of a univariate function.
        /// </summary>
        /// <param name="objectiveFunction">The function to be maximized.</param>
        /// <param name="initialGuess">The initial guess for the maximizer.</param>
        /// <returns>The default solution report.</returns>
        public static SolutionReport<double, double> FindMaximum(Expression<Func<double, double>> objectiveFunction, double initialGuess)
        {
            var optimizer = new BrentDerivativeOptimizer(ExtremumType.Maximum)
            {
                ObjectiveFunction = objectiveFunction.Compile(),
                DerivativeOfObjectiveFunction = SymbolicMath.GetDerivative(objectiveFunction),
            };
            optimizer.FindBracket(initialGuess);
            double result = optimizer.FindExtremum();
            return optimizer.SolutionReport;
        }

        /// <summary>
        /// Gets a multivariate minimizer of the specified symbolic function.
        /// </summary>
        /// <param name="objectiveFunction">The function to be minimized.</param>
        /// <returns>An object that can be used to find the minimum of the specified function.</returns>
        /// <remarks>The specified must not include coefficients that are computed using <see cref="Vector{T}.Item"/>.  The objective
        /// function may only make use of differentiable functions and operations.</remarks>
        public static MultidimensionalOptimizer GetMinimizer(Expression<Func<Vector<double>, double>> objectiveFunction)
        {
            // Only the expression is handed over here. Differentiation is left to the optimizer,
            // which receives the symbolic objective rather than a compiled delegate.
            return new QuasiNewtonOptimizer()
            {
                ExtremumType = ExtremumType.Minimum,
                SymbolicObjectiveFunction = objectiveFunction,
            };
        }

        /// <summary>
        /// Find the minimizer of a multivariate function using a symbolic function.
        /// </summary>
        /// <param name="objectiveFunction">The function to be minimized.</param>
        /// <param name="initialGuess">The initial guess for the minimizer.</param>
        /// <returns>The default solution report.</returns>
        /// <remarks>The specified must not include coefficients that are computed using <see cref="Vector{T}.Item"/>.  The objective
        /// function may only make use of differentiable functions and operations.</remarks>
        public static OptimizationSolutionReport FindMinimum(Expression<Func<Vector<double>, double>> objectiveFunction, Vector<double> initialGuess)
        {
            var optimizer = SymbolicMath.GetMinimizer(objectiveFunction);
            optimizer.InitialGuess = initialGuess;
            Vector<double> result = optimizer.FindExtremum();
            return optimizer.SolutionReport;
        }

        /// <summary>
        /// Each of these overloads rewrites a lambda with k scalar parameters into a function of
        /// one vector. Parameter j becomes x[j], so initialGuess must have exactly k components in
        /// parameter order.
        /// </summary>
        public static OptimizationSolutionReport FindMinimum(Expression<Func<double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMinimum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        public static OptimizationSolutionReport FindMinimum(Expression<Func<double, double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMinimum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        public static OptimizationSolutionReport FindMinimum(Expression<Func<double, double, double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMinimum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        public static OptimizationSolutionReport FindMinimum(Expression<Func<double, double, double, double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMinimum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        public static OptimizationSolutionReport FindMinimum(Expression<Func<double, double, double, double, double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMinimum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        public static OptimizationSolutionReport FindMinimum(Expression<Func<double, double, double, double, double, double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMinimum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        public static OptimizationSolutionReport FindMinimum(Expression<Func<double, double, double, double, double, double, double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMinimum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        /// <summary>
        /// Gets a multivariate maximizer of the specified symbolic function.
        /// </summary>
        /// <param name="objectiveFunction">The function to be maximized.</param>
        /// <returns>An object that can be used to find the maximum of the specified function.</returns>
        /// <remarks>The specified must not include coefficients that are computed using <see cref="Vector{T}.Item"/>.  The objective
        /// function may only make use of differentiable functions and operations.</remarks>
        public static MultidimensionalOptimizer GetMaximizer(Expression<Func<Vector<double>, double>> objectiveFunction)
        {
            return new QuasiNewtonOptimizer()
            {
                ExtremumType = ExtremumType.Maximum,
                SymbolicObjectiveFunction = objectiveFunction,
            };
        }

        /// <summary>
        /// Find the maximizer of a multivariate function using a symbolic function.
        /// </summary>
        /// <param name="objectiveFunction">The function to be maximized.</param>
        /// <param name="initialGuess">The initial guess for the maximizer.</param>
        /// <returns>The default solution report.</returns>
        /// <remarks>The specified must not include coefficients that are computed using <see cref="Vector{T}.Item"/>.  The objective
        /// function may only make use of differentiable functions and operations.</remarks>
        public static OptimizationSolutionReport FindMaximum(Expression<Func<Vector<double>, double>> objectiveFunction, Vector<double> initialGuess)
        {
            var optimizer = SymbolicMath.GetMaximizer(objectiveFunction);
            optimizer.InitialGuess = initialGuess;
            Vector<double> result = optimizer.FindExtremum();
            return optimizer.SolutionReport;
        }

        public static OptimizationSolutionReport FindMaximum(Expression<Func<double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMaximum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        public static OptimizationSolutionReport FindMaximum(Expression<Func<double, double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMaximum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        public static OptimizationSolutionReport FindMaximum(Expression<Func<double, double, double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMaximum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        public static OptimizationSolutionReport FindMaximum(Expression<Func<double, double, double, double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMaximum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        public static OptimizationSolutionReport FindMaximum(Expression<Func<double, double, double, double, double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMaximum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        public static OptimizationSolutionReport FindMaximum(Expression<Func<double, double, double, double, double, double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMaximum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        public static OptimizationSolutionReport FindMaximum(Expression<Func<double, double, double, double, double, double, double, double, double>> objectiveFunction, Vector<double> initialGuess)
        {
            return SymbolicMath.FindMaximum(ToScalarFunction(objectiveFunction), initialGuess);
        }

        #endregion // Optimization

        /// <summary>
        /// Combines an indexed set of scalar-valued functions into one vector-valued function.
        /// </summary>
        /// <param name="functions">
        /// An indexed set of scalar-valued functions arranged in an array. The index of 
        /// each function must correspond to its position in the array.
        /// </param>
        /// <returns>A vector-valued function combining the specified indexed set of functions.</returns>
        public static Func<Vector<double>, Vector<double>, Vector<double>> CombineFast(Expression<Func<Vector<double>, double>>[] functions)
        {
            var variables = Expression.Parameter(typeof(Vector<double>));
            var xx = new Expression[] { variables };

            var result = Expression.Parameter(typeof(Vector<double>));
            // This holds one statement per function plus a final one that yields the result vector
            // as the block's value.
            var statements = new Expression[functions.Length + 1];
            for (int i = 0; i < functions.Length; ++i)
            {
                // This emits result[i] = functions[i](x). Invoke keeps each function as a separate
                // lambda call, so no symbolic inlining takes place here.
                statements[i] = Expression.Call(
                     result,
                     SymbolicMath.vectorSetItemMethod,
                     Expression.Constant(i),
                     Expression.Invoke(functions[i], xx));
            }
            statements[functions.Length] = result;
            var combineExpression = Expression.Lambda<Func<Vector<double>, Vector<double>, Vector<double>>>(
                Expression.Block(statements),
                variables,
                result);

            var jParameter = combineExpression.Parameters[1];
            var n = Expression.Constant(functions.Length);

            // This selects the Vector.Create overload that takes a single int, used to allocate an
            // output of length functions.Length when the caller passes null.
            Func<int, Vector<double>> a2 = Vector.Create<double>;
            var initMethod = a2.Method;

            // A caller-supplied vector is used as it is and its length is not checked. It must
            // have at least functions.Length components.
            var createJExpression = Expression.Block(
                Expression.IfThen(
                    Expression.Equal(jParameter, Expression.Constant(null, typeof(Vector<double>))),
                    Expression.Assign(jParameter, Expression.Call(initMethod, n))),
                combineExpression.Body);

            return
                Expression.Lambda<Func<Vector<double>, Vector<double>, Vector<double>>>(createJExpression, combineExpression.Parameters).
                    Compile();
        }

        /// <summary>
        /// Combines a set of vector-valued functions into a multivariate function returning a matrix.
        /// </summary>
        /// <param name="functions">An indexed set of vector-valued functions where the index corresponds to the position in the array.</param>
        /// <returns>A matrix-valued multivariate function.</returns>
        public static Func<Vector<double>, Matrix<double>, Matrix<double>> CombineFast(Expression<Func<Vector<double>, Vector<double>, Vector<double>>>[] functions)
        {
            // Each function writes its own row directly into the matrix: functions[i](x,
            // J.GetRow(i)). This relies on GetRow returning a view that shares storage with J.
            // Unlike the vector overload, a null matrix is not replaced, so the caller must supply
            // one.
            var variables = Expression.Parameter(typeof(Vector<double>));

            var result = Expression.Parameter(typeof(Matrix<double>));
            var getRowMi = typeof(Matrix<double>).GetMethod("GetRow", new Type[] { typeof(int) });
            var statements = new Expression[functions.Length + 1];
            for (int i = 0; i < functions.Length; ++i)
            {
                statements[i] = Expression.Invoke(
                     functions[i],
                     variables,
                     Expression.Call(
                         result,
                         getRowMi,
                         Expression.Constant(i)));
            }
            statements[functions.Length] = result;
            var combineExpression = Expression.Lambda<Func<Vector<double>, Matrix<double>, Matrix<double>>>(
                Expression.Block(statements),
                variables,
                result);

            return
                combineExpression.Compile();
        }

        #endregion // Public methods

        /// <summary>
        /// Replaces the parameters of a lambda expression with the components of a vector.
        /// </summary>
        private class ParameterReplacingVisitor : ExpressionVisitor
        {
            private IList<ParameterExpression> parameters;
            private ParameterExpression vectorParameter;

            public ParameterReplacingVisitor(IList<ParameterExpression> parameters, ParameterExpression vectorParameter)
            {
                this.parameters = parameters;
                this.vectorParameter = vectorParameter;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // Parameters are matched by reference, so the index is the lambda parameter's
                // position. For example, the third parameter becomes @x[2]. Parameters from other
                // lambdas pass through unchanged.
                int index = parameters.IndexOf(node);
                if (index >= 0)
                {
                    return Expression.Call(
                        vectorParameter,
                        SymbolicMath.vectorGetItemMethod,
                        Expression.Constant(index));
                }

                return base.VisitParameter(node);
            }
        }

        private static Expression<Func<Vector<double>, double>> ToScalarFunction(LambdaExpression expression)
        {
            // The "@x" name only affects how the expression prints, since expression parameters
            // are identified by reference.
            var p = Expression.Parameter(typeof(Vector<double>), "@x");
            var visitor = new ParameterReplacingVisitor(expression.Parameters, p);
            return Expression.Lambda<Func<Vector<double>, double>>(visitor.Visit(expression.Body), p);
        }

        #region Derivatives for functions and methods

        /// <summary>
        /// Defines the symbolic derivative of a method.
        /// </summary>
        /// <param name="method">
        /// The derivative is defined for this method.
        /// </param>
        /// <param name="position">
        /// The argument position of interest.
        /// </param>
        /// <param name="expression">
        /// The expression that defines the derivative.
        /// </param>
        /// <remarks>
        /// <para>
        /// When computing derivatives, the derivative with respect to each method is needed. If no
        /// symbolic derivative is defined, then a numerical derivative will be used instead. The
        /// numerical derivative requires the number of function evaluations proportional to the
        /// number of terms in the gradient and Jacobian.
        /// </para>
        /// <para>
        /// This method allows defining the derivatives of methods for which no relation between the
        /// arguments exists. It is not necessary to define derivatives for properties and methods
        /// that implement existing mathematical functions, because the derivatives have already
        /// been defined.
        /// </para>
        /// <para>
        /// Each parameter can only have one derivative. If a derivative is defined for a parameter
        /// that already has a defined derivative, the previous derivative will be overwritten by the
        /// new one. The positions are zero-based. The derivative expression must return either a
        /// <see cref="ConstantExpression"/> for a constant derivative or a lambda expression that
        /// takes the arguments of the method as its parameters and returns an expression that
        /// evaluates the derivative.
        /// </para>
        /// </remarks>
        public static void DefineSymbolicDerivative(MethodInfo method, int position, LambdaExpression expression)
        {
            // The position is checked against the method's actual parameter count before the table
            // is touched, so defining a derivative for a nonexistent argument fails early.
            if (position < 0 || position >= method.GetParameters().Length)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            // Reading Derivatives runs InitializeDerivatives first if needed. Without this, the
            // resize below could act on a null array.
            if (position >= Derivatives.Length)
            {
                int oldLength = Derivatives.Length;
                // Growing the array only adds positions above the built-in two. The new slots must
                // each get an empty dictionary, because lookups index them directly.
                Array.Resize(ref derivatives, position + 1);
                for (int i = oldLength; i < derivatives.Length; i++)
                {
                    derivatives[i] = new Dictionary<MethodInfo, LambdaExpression>();
                }
            }

            // The indexer assignment overwrites any existing entry, which gives the documented
            // behavior that the last definition wins.
            Derivatives[position][method] = expression;
        }

        /// <summary>
        /// Gets the symbolic derivative for the specified method and argument position.
        /// </summary>
        /// <param name="method">
        /// The method to which the derivative corresponds.
        /// </param>
        /// <param name="position">
        /// The argument position to which the derivative corresponds.
        /// </param>
        /// <returns>
        /// An expression that evaluates the derivative.
        /// </returns>
        public static LambdaExpression GetSymbolicDerivative(MethodInfo method, int position)
        {
            if (position < 0 || position >= method.GetParameters().Length)
            {
                throw new ArgumentOutOfRangeException("position");
            }

            LambdaExpression result;
            bool flag = SymbolicMath.TryGetSymbolicDerivative(method, position, out result);
            if (flag)
            {
                return result;
            }
            // A failed lookup throws KeyNotFoundException rather than returning null. The range
            // error above is raised first, so an out-of-range position never reaches this point.
            throw new KeyNotFoundException();
        }

        /// <summary>
        /// Gets the symbolic derivative for the specified method and argument position if it is defined.
        /// </summary>
        /// <param name="method">
        /// The method to which the derivative corresponds.
        /// </param>
        /// <param name="position">
        /// The argument position to which the derivative corresponds.
        /// </param>
        /// <param name="expression">
        /// The expression that computes the derivative. Only returned if one exists for the
        /// specified method and position.
        /// </param>
        /// <returns>
        /// True if a derivative was defined for the specified method and position; false otherwise.
        /// </returns>
        public static bool TryGetSymbolicDerivative(MethodInfo method, int position, out LambdaExpression expression)
        {
            expression = null;

            if (position < 0)
            {
                return false;
            }

            // Positions beyond the table fall through to the Curve and per-type lookups rather
            // than failing.
            if (position < Derivatives.Length)
            {
                if (Derivatives[position].TryGetValue(method, out expression))
                {
                    return true;
                }
            }

            // Check if the method is a Curve.ValueAt. If so, we know the derivative
            // without further computations.
            Type declaringType = method.DeclaringType;
            // The comparison is exact on the declaring type. A subclass that declares its own
            // ValueAt has a different DeclaringType and skips this shortcut.
            if (declaringType == typeof(Curve)
                && method.Name == "ValueAt")
            {
                ParameterExpression x = Expression.Parameter(typeof(double));
                ParameterExpression thisExpression = Expression.Parameter(declaringType);
                var slopeAtExpression = Expression.Call(
                    thisExpression,
                    declaringType.GetMethod("SlopeAt", new Type[] { typeof(double) }),
                    x);

                // The lambda takes the instance first and then x, matching how SubstituteArguments
                // shifts parameter indices when an instance is present.
                expression = Expression.Lambda(
                    slopeAtExpression,
                    thisExpression,
                    x);

                // The result is cached in the table so that later lookups hit the dictionary. This
                // can grow the array when position is 1 or higher.
                DefineSymbolicDerivative(method, position, expression);
                return true;
            }

            // This looks for a static GetSymbolicDerivative(MethodInfo, int) on the declaring type
            // as an extension point. Invoke passes null as the target, so the method must be
            // static.
            var symbolicDerivativeMethod = declaringType.GetMethod(
                "GetSymbolicDerivative",
                new Type[] { typeof(MethodInfo), typeof(int) });

            if (symbolicDerivativeMethod == null)
            {
                return false;
            }

            // A hook that returns null is treated as "no derivative" and is not cached, so it is
            // asked again on every lookup.
            expression = (LambdaExpression)symbolicDerivativeMethod.Invoke(null, new object[] { method, position });
            if (expression != null)
            {
                // Convenience: Remember this expression associated with the function.
                DefineSymbolicDerivative(method, position, expression);

                return true;
            }
            return false;
        }

        public static LambdaExpression GetSymbolicOrNumericalDerivative(MethodInfo method, int position)
        {
            LambdaExpression result;
            bool flag = SymbolicMath.TryGetSymbolicOrNumericalDerivative(method, position, out result);
            if (!flag)
            {
                // The only false path below is a parameter that is not of type double. The message
                // reflects that case.
                throw new InvalidOperationException("Partial derivatives can only be computed for double-precision parameters.");
            }
            return result;
        }

        /// <summary>
        /// Gets the symbolic derivative for the specified method and argument position if it is defined.
        /// If no symbolic derivative computes the derivative numerically.
        /// </summary>
        /// <param name="method">
        /// The method to which the derivative corresponds.
        /// </param>
        /// <param name="position">
        /// The argument position to which the derivative corresponds.
        /// </param>
        /// <param name="expression">
        /// The expression that computes the derivative.
        /// </param>
        /// <returns>
        /// True if a derivative was defined or computed for the specified method and position; false otherwise.
        /// </returns>
        public static bool TryGetSymbolicOrNumericalDerivative(MethodInfo method, int position, out LambdaExpression expression)
        {
            // Try to use symbolic derivative first
            if (TryGetSymbolicDerivative(method, position, out expression))
            {
                return true;
            }

            // A negative position has already made TryGetSymbolicDerivative return false, so this
            // is where the argument error is raised for it.
            Condition.RequireInRangeInclusive(position, 0, "position");

            var parameters = method.GetParameters();
            if (position >= parameters.Length)
            {
                throw new ArgumentOutOfRangeException("position");
            }
            else
            {
                var parameter = parameters[position];
                // Non-double arguments, such as an int exponent, get no derivative. Callers skip
                // them, and they contribute nothing to the gradient.
                if (parameter.ParameterType != typeof(double))
                {
                    return false;
                }

                // Fresh parameters mirror the method's signature. The returned lambda takes the
                // same arguments as the method, which SubstituteArguments relies on.
                var parameterExpressions = method.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                var numericalParameter = Expression.Parameter(typeof(double));
                // This is a shallow copy with only the target slot swapped. The inner lambda calls
                // the method with every argument fixed except the one being varied.
                var increasedParameter = parameterExpressions.Clone() as ParameterExpression[];
                increasedParameter[position] = numericalParameter;
                // Instance methods take the instance as the first lambda parameter.
                var instanceParameter = method.IsStatic ? null : Expression.Parameter(method.DeclaringType);

                // This builds (a0..an) => Derivative(t => method(a0..t..an), a_position).
                // Evaluating the derivative numerically this way costs several extra calls per
                // evaluation.
                expression = Expression.Lambda(
                    Expression.Call(
                        SymbolicMath.derivativeMethod,
                        Expression.Lambda(
                            Expression.Call(
                                instanceParameter,
                                method,
                                increasedParameter),
                            numericalParameter),
                            parameterExpressions[position]),
                    instanceParameter == null ? parameterExpressions : new[] { instanceParameter }.Concat(parameterExpressions).ToArray());

                return true;
            }
        }

        /// <summary>
        /// The null check is not synchronized. Two threads may both build the table, and the last
        /// one assigned wins, so definitions made concurrently with initialization can be lost.
        /// </summary>
        internal static Dictionary<MethodInfo, LambdaExpression>[] Derivatives
        {
            get
            {
                Dictionary<MethodInfo, LambdaExpression>[] result = derivatives;

                if (result == null)
                {
                    // InitializeDerivatives also assigns the static field, so later reads skip
                    // this branch.
                    result = InitializeDerivatives();
                }

                return result;
            }
        }

        /// <summary>
        /// This builds the built-in derivative table. Slot 0 holds d/d(first argument) and slot 1
        /// holds d/d(second argument). Every lambda takes the method's full argument list, even
        /// when it only uses some of the arguments.
        /// </summary>
        private static Dictionary<MethodInfo, LambdaExpression>[] InitializeDerivatives()
        {
            var oneArgument = new Type[] { typeof(double) };
            var twoArguments = new Type[] { typeof(double), typeof(double) };

            var x = Expression.Parameter(typeof(double));
            var y = Expression.Parameter(typeof(double));
            var n = Expression.Parameter(typeof(int));

            var absMethod = typeof(Math).GetMethod("Abs", oneArgument);
            // These are looked up by name alone. That works because Math has a single overload of
            // each of these functions, while Abs, Log, Max, Min, Ceiling, Floor and Round need
            // explicit argument types.
            var sinMethod = typeof(Math).GetMethod("Sin");
            var cosMethod = typeof(Math).GetMethod("Cos");
            var tanMethod = typeof(Math).GetMethod("Tan");
            var asinMethod = typeof(Math).GetMethod("Asin");
            var acosMethod = typeof(Math).GetMethod("Acos");
            var atanMethod = typeof(Math).GetMethod("Atan");
            var atan2Method = typeof(Math).GetMethod("Atan2");
            var sinhMethod = typeof(Math).GetMethod("Sinh");
            var coshMethod = typeof(Math).GetMethod("Cosh");
            var tanhMethod = typeof(Math).GetMethod("Tanh");
            var sqrtMethod = typeof(Math).GetMethod("Sqrt");
            var expMethod = typeof(Math).GetMethod("Exp");

            var logMethod1 = typeof(Math).GetMethod("Log", oneArgument);
            var logMethod2 = typeof(Math).GetMethod("Log10", oneArgument);
            var logMethod3 = typeof(Math).GetMethod("Log", twoArguments);
            // Math.Pow is also rewritten into a Power node by the analyzer, so this entry is used
            // only when a call is differentiated through the generic call path.
            var powMethod = typeof(Math).GetMethod("Pow");
            var elementaryPowMethod = typeof(Elementary).GetMethod("Pow");
            var maxMethod = typeof(Math).GetMethod("Max", twoArguments);
            var minMethod = typeof(Math).GetMethod("Min", twoArguments);
            var ceilingMethod = typeof(Math).GetMethod("Ceiling", oneArgument);
            var floorMethod = typeof(Math).GetMethod("Floor", oneArgument);
            var roundMethod = typeof(Math).GetMethod("Round", oneArgument);

            Expression zeroValueExpression = Expression.Constant(0.0);
            Expression oneValueExpression = Expression.Constant(1.0);
            Expression oneIntValueExpression = Expression.Constant(1);
            Expression twoValueExpression = Expression.Constant(2.0);
            Expression minusOneValueExpression = Expression.Constant(-1.0);

            derivatives = new Dictionary<MethodInfo, LambdaExpression>[2];

            var derivatives1 = new Dictionary<MethodInfo, LambdaExpression>();
            var derivatives2 = new Dictionary<MethodInfo, LambdaExpression>();
            derivatives[0] = derivatives1;
            derivatives[1] = derivatives2;

            // At x = 0 this returns +1 rather than leaving the value undefined, which keeps the
            // gradient finite at the kink.
            derivatives1.Add(absMethod, Expression.Lambda(
                Expression.Condition(
                    Expression.GreaterThanOrEqual(x, zeroValueExpression),
                    oneValueExpression,
                    Expression.Negate(oneValueExpression), typeof(double)),
                x));
            derivatives1.Add(sinMethod, Expression.Lambda(
                Expression.Call(cosMethod, x),
                x));
            derivatives1.Add(cosMethod, Expression.Lambda(
                Expression.Negate(Expression.Call(sinMethod, x)),
                x));
            derivatives1.Add(tanMethod, Expression.Lambda(
                Expression.Divide(
                    oneValueExpression,
                    Expression.Power(
                        Expression.Call(cosMethod,
                        x),
                        twoValueExpression)),
                x));
            derivatives1.Add(asinMethod, Expression.Lambda(
                Expression.Divide(
                    oneValueExpression,
                    Expression.Call(sqrtMethod,
                        Expression.Subtract(
                            oneValueExpression,
                            Expression.Power(
                                x,
                                twoValueExpression)))),
                x));
            derivatives1.Add(acosMethod, Expression.Lambda(
                Expression.Divide(
                    minusOneValueExpression,
                    Expression.Call(sqrtMethod,
                        Expression.Subtract(
                            oneValueExpression,
                            Expression.Power(
                                x,
                                twoValueExpression)))),
                x));
            derivatives1.Add(atanMethod, Expression.Lambda(
                Expression.Divide(
                    oneValueExpression,
                    Expression.Add(oneValueExpression,
                        Expression.Multiply(x, x))),
                x));
            // This is d/dx of atan2(x, y) = y / (x² + y²), with x as the first argument. For
            // example, at (1, 1) it gives 0.5.
            derivatives1.Add(atan2Method, Expression.Lambda(
                Expression.Divide(
                    y,
                    Expression.Add(
                        Expression.Power(x, twoValueExpression),
                        Expression.Power(y, twoValueExpression))),
                x, y));
            derivatives1.Add(sinhMethod, Expression.Lambda(
                Expression.Call(coshMethod, x),
                x));
            derivatives1.Add(coshMethod, Expression.Lambda(
                Expression.Call(sinhMethod, x),
                x));
            derivatives1.Add(tanhMethod, Expression.Lambda(
                Expression.Divide(
                    oneValueExpression,
                    Expression.Power(
                        Expression.Call(coshMethod, x),
                        twoValueExpression)),
                x));
            derivatives1.Add(sqrtMethod, Expression.Lambda(
                Expression.Divide(
                    Expression.Constant(0.5),
                    Expression.Call(sqrtMethod, x)),
                x));
            derivatives1.Add(expMethod, Expression.Lambda(
                Expression.Call(expMethod, x),
                x));
            derivatives1.Add(logMethod1, Expression.Lambda(
                Expression.Divide(
                    oneValueExpression,
                    x),
                x));
            // This constant is 1/ln 10, since d/dx log10(x) = 1 / (x ln 10).
            derivatives1.Add(logMethod2, Expression.Lambda(
                Expression.Divide(
                    Expression.Constant(0.4342944819032518),
                    x),
                x));
            // This is the derivative of log_y(x) = ln x / ln y with respect to x. For example, at
            // x = 8, y = 2 it gives 1 / (8 ln 2) ≈ 0.180.
            derivatives1.Add(logMethod3, Expression.Lambda(
                Expression.Divide(
                    oneValueExpression,
                    Expression.Multiply(
                        x,
                        Expression.Call(logMethod1, y))),
                x, y));
            derivatives1.Add(powMethod, Expression.Lambda(
                Expression.Multiply(
                    y,
                    Expression.Power(x, Expression.Subtract(y, oneValueExpression))),
                x, y));
            // The exponent n is an int, so only the base gets a derivative. Position 1 is left out
            // on purpose, and the numerical fallback would refuse it because the parameter is not
            // a double.
            derivatives1.Add(elementaryPowMethod, Expression.Lambda(
                Expression.Multiply(
                    Expression.Convert(n, typeof(double)),
                    Expression.Call(elementaryPowMethod, x, Expression.Subtract(n, oneIntValueExpression))),
                x, n));
            // On ties the derivative goes to x, since x >= y. The matching Min rule uses strict <,
            // which sends ties to y. In both cases exactly one argument receives 1 on a tie, never
            // both.
            derivatives1.Add(maxMethod, Expression.Lambda(
                Expression.Condition(
                    Expression.GreaterThanOrEqual(x, y),
                    oneValueExpression,
                    zeroValueExpression, typeof(double)),
                x, y));
            derivatives1.Add(minMethod, Expression.Lambda(
                Expression.Condition(
                    Expression.LessThan(x, y),
                    oneValueExpression,
                    zeroValueExpression,
                    typeof(double)),
                    x, y));
            // Floor, Ceiling and Round are treated as piecewise constant. Their jumps are ignored.
            derivatives1.Add(floorMethod, Expression.Lambda(
                zeroValueExpression,
                x));
            derivatives1.Add(ceilingMethod, Expression.Lambda(
                zeroValueExpression,
                x));
            derivatives1.Add(roundMethod, Expression.Lambda(
                zeroValueExpression,
                x));

            derivatives2.Add(atan2Method, Expression.Lambda(
                    Expression.Divide(
                        Expression.Negate(x),
                        Expression.Add(
                            Expression.Power(x, twoValueExpression),
                            Expression.Power(y, twoValueExpression))),
                    x, y));
            // This is d/dy of ln x / ln y = -ln x / (y (ln y)²). For example, at x = 8, y = 2 it gives
            // -3 / (2 ln 2) ≈ -2.16.
            derivatives2.Add(logMethod3, Expression.Lambda(
                    Expression.Divide(
                        Expression.Negate(
                            Expression.Call(logMethod1, x)),
                        Expression.Multiply(
                            y,
                            Expression.Power(
                                Expression.Call(logMethod1, y),
                                twoValueExpression))),
                    x, y));
            // This is d/dy of x^y = ln x · x^y, which is only defined for x > 0. For x <= 0 it
            // yields NaN.
            derivatives2.Add(powMethod, Expression.Lambda(
                    Expression.Multiply(
                        Expression.Call(logMethod1, x),
                        Expression.Power(x, y)),
                    x, y));
            derivatives2.Add(maxMethod, Expression.Lambda(
                Expression.Condition(
                    Expression.GreaterThanOrEqual(y, x),
                    oneValueExpression,
                    zeroValueExpression,
                    typeof(double)),
                x, y));
            derivatives2.Add(minMethod, Expression.Lambda(
                Expression.Condition(
                    Expression.LessThan(y, x),
                    oneValueExpression,
                    zeroValueExpression, typeof(double)),
                x, y));

            return derivatives;
        }

        #endregion // Derivatives for functions and methods
    }
}
