/*
 * Turns a lambda over a double, a vector, or a list of separate parameters into expression trees
 * that compute its derivatives by reverse accumulation. ExpressionAnalyzer first rewrites the body
 * bottom-up. It replaces every subexpression with a wrapper interned in a structurally keyed
 * dictionary, so a repeated term gets one wrapper with a reference count; variables of
 * differentiation become indexed variable wrappers, and Sum calls get a child differentiator for
 * their summand. AccumulateInto then walks the wrapped tree from the root with a seed of 1.0,
 * applying the chain rule node by node and parking an accumulation statement on each variable
 * wrapper it reaches. Each Create method then zeroes the target and only afterwards runs
 * DerivativeAccumulator, which moves shared terms into locals, flushes the parked statements and
 * turns sums into loops. Finally the collected locals and statements are wrapped in one block, so
 * the order analyze, accumulate, clear, emit must be kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    public static partial class SymbolicMath
    {
        #region Symbolic differentiation

        /// <summary>
        /// Handles the analysis and differentiation of symbolic expressions.
        /// </summary>
        private class SymbolicDifferentiator
        {
            /// <summary>
            /// Runs over each statement that goes through AddStatement; statements added straight
            /// to the list, such as the final return values in several Create methods, skip it.
            /// </summary>
            private ExpressionSimplifier expressionSimplifier;
            /// <summary>
            /// Maps each distinct subexpression, compared structurally by ExpressionComparer, to
            /// its one wrapper. A repeat lookup finds the existing wrapper and raises its Count
            /// instead of adding a second entry. A child differentiator keeps only the terms first
            /// seen inside its summand; its lookups fall back to the parents.
            /// </summary>
            private Dictionary<Expression, WrappedExpression> expressionIndex;
            /// <summary>
            /// Set only by the params constructor; a parameter's position in this array becomes its
            /// slot in the derivative target.
            /// </summary>
            private ParameterExpression[] variables;
            /// <summary>
            /// Set when differentiating one double parameter; its wrapper gets no constant index,
            /// so its derivative is added to the target itself.
            /// </summary>
            private ParameterExpression scalarVariable;
            /// <summary>
            /// Set when differentiating a vector parameter; element accesses on it become variable
            /// wrappers indexed by the access's own index expression.
            /// </summary>
            private ParameterExpression vectorVariable;
            /// <summary>
            /// Receives the accumulated partial derivatives; its type (double, array,
            /// Vector&lt;double&gt; or Matrix&lt;double&gt;) decides the shape of the zeroing and
            /// accumulation statements.
            /// </summary>
            private Expression derivativeTarget;
            /// <summary>
            /// Jacobian row currently being differentiated. It is read at the moment an adjoint is
            /// recorded, so it must be set before AccumulateInto runs for that row; it stays null
            /// outside the Jacobian builder.
            /// </summary>
            private Expression rowIndex;
            /// <summary>
            /// Belongs to this differentiator, so everything it wraps is interned in this level's
            /// expressionIndex.
            /// </summary>
            private ExpressionAnalyzer expressionAnalyzer;
            /// <summary>
            /// Null for the top-level differentiator; a child made for a summand points to the
            /// differentiator that found the Sum call.
            /// </summary>
            private SymbolicDifferentiator parent;
            /// <summary>
            /// Statements of the generated block, in emission order; for a child they become the
            /// body of a summation loop.
            /// </summary>
            private List<Expression> statements = new List<Expression>();
            /// <summary>
            /// Locals declared by that block; for a child they are declared by the loop body's
            /// block.
            /// </summary>
            private List<ParameterExpression> locals = new List<ParameterExpression>();
            /// <summary>
            /// Cleared by DefineDerivative as soon as an adjoint recorded for a variable with a
            /// known position is not a constant expression.
            /// </summary>
            private bool succeeded = true;

            /// <summary>
            /// Shared setup for all constructors; the comparer is a stateless struct, so its
            /// default value is enough.
            /// </summary>
            private SymbolicDifferentiator()
            {
                expressionIndex = new Dictionary<Expression, WrappedExpression>(default(ExpressionComparer));
                expressionAnalyzer = new ExpressionAnalyzer(this);
                expressionSimplifier = new ExpressionSimplifier();
            }

            /// <summary>
            /// Exactly one of the two variable fields is set, chosen by isVector; the other stays
            /// null and never matches a parameter.
            /// </summary>
            private SymbolicDifferentiator(ParameterExpression variable, bool isVector)
                : this()
            {
                if (isVector)
                {
                    vectorVariable = variable;
                    return;
                }
                scalarVariable = variable;
            }

            /// <summary>
            /// Used for partial derivatives with respect to several separate parameters, each
            /// identified by its position in the array.
            /// </summary>
            private SymbolicDifferentiator(params ParameterExpression[] variables)
                : this()
            {
                this.variables = variables;
            }

            // Special expressions required for derivatives.
            private static readonly Expression oneValueExpression = Expression.Constant(1.0, typeof(double));

            // Special expressions required for derivatives.
            private static readonly Expression twoValueExpression = Expression.Constant(2.0, typeof(double));

            // Special expressions required for derivatives.
            private static readonly Expression zeroIntValueExpression = Expression.Constant(0, typeof(int));

            // Method identifies required for derivatives.
            private static readonly MethodInfo logMethodInfo = typeof(Math).GetMethod("Log", new Type[] { typeof(double) });

            /// <summary>
            /// Looks up the wrapped expression for the specified expression in this analyzer
            /// and its parents.
            /// </summary>
            /// <param name="expression">
            /// The expression to look up.
            /// </param>
            /// <param name="derivative">
            /// The wrapped expression, if found. Its reference count is incremented.
            /// </param>
            /// <returns>
            /// True if the expression was found; otherwise false.
            /// </returns>
            private bool TryFindExpression(Expression expression, out WrappedExpression derivative)
            {
                // Searches this level first and then each parent up to the root, so a term first
                // seen outside a sum is shared by the summand instead of being wrapped again.
                var d = this;
                do
                {
                    if (d.expressionIndex.TryGetValue(expression, out derivative))
                    {
                        // Each hit counts as one more reference; DerivativeAccumulator later
                        // stores a term in a local once its Count exceeds 1.
                        derivative.Count++;
                        return true;
                    }
                    // The root's parent is null, which ends the search.
                    d = d.parent;
                }
                while (d != null);

                return false;
            }

            /// <summary>
            /// Adds the specified variable expression to the internal list of expressions.
            /// </summary>
            /// <param name="expression">The expression that is added.</param>
            /// <param name="index">The index expression.</param>
            /// <returns>The <see cref="WrappedExpression"/> that wraps the specified expression.</returns>
            private WrappedExpression Intern(Expression expression, Expression index)
            {
                WrappedExpression wrappedExpression;
                // An already known variable access is reused, with its Count raised, so every use
                // accumulates through the same wrapper.
                if (this.TryFindExpression(expression, out wrappedExpression))
                {
                    return wrappedExpression;
                }

                // A null index becomes an empty expression, which is not a constant, so the
                // wrapper's Position stays -1; this is the scalar case, where the target itself is
                // updated.
                wrappedExpression = new VariableWrappedExpression(expression, index ?? Expression.Empty());
                expressionIndex.Add(expression, wrappedExpression);
                return wrappedExpression;
            }

            /// <summary>
            /// Constant index for a parameter taken from the variables array; for example the third
            /// parameter gets Constant(2) and therefore Position 2.
            /// </summary>
            private WrappedExpression Intern(Expression expression, int index)
            {
                return Intern(expression, Expression.Constant(index));
            }

            /// <summary>
            /// Adds the specified summation call expression to the internal list of expressions.
            /// </summary>
            /// <param name="methodCall">The method call expression that is added.</param>
            /// <returns>The <see cref="WrappedExpression"/> that wraps the specified expression.</returns>
            private WrappedExpression InternSummation(MethodCallExpression methodCall)
            {
                WrappedExpression wrappedExpression;
                if (this.TryFindExpression(methodCall, out wrappedExpression))
                {
                    return wrappedExpression;
                }

                // The summand gets its own child level, so terms that depend on the loop index are
                // interned, and later emitted, inside the loop rather than at this level.
                var child = this.CreateChild();
                var summationWrappedExpression = new SummationWrappedExpression(methodCall, child);
                // The analyzer does not descend into lambdas, so the summand body is analyzed here
                // by the child and the analyzed version replaces the raw body.
                summationWrappedExpression.Body = child.expressionAnalyzer.Visit(summationWrappedExpression.Body);

                // The call itself is keyed at this level; the same Sum written twice finds this
                // wrapper and raises its Count, which makes DerivativeAccumulator compute the sum
                // once into a local.
                expressionIndex.Add(methodCall, summationWrappedExpression);
                return summationWrappedExpression;
            }

            /// <summary>
            /// Adds the specified expression to the internal list of expressions of the
            /// top-level analyzer.
            /// </summary>
            /// <param name="expression">The expression that is added.</param>
            /// <returns>The <see cref="WrappedExpression"/> that wraps the specified expression.</returns>
            private WrappedExpression InternAtTop(Expression expression)
            {
                // Climbs to the root so that the wrapper, and any local made for it, belongs to
                // the outermost block and is evaluated once before any summation loop.
                var parent = this;
                while (parent.parent != null)
                {
                    parent = parent.parent;
                }

                WrappedExpression wrappedExpression;
                if (parent.TryFindExpression(expression, out wrappedExpression))
                {
                    return wrappedExpression;
                }

                // Owned by the root, so its assignment goes into the root's statements even when
                // the member read was found inside a summand.
                wrappedExpression = new IntermediateWrappedExpression(parent, expression);
                parent.expressionIndex.Add(expression, wrappedExpression);
                return wrappedExpression;
            }

            /// <summary>
            /// Adds the specified expression to the internal list of expressions of this analyzer.
            /// </summary>
            /// <param name="expression">The expression that is added.</param>
            /// <returns>The <see cref="WrappedExpression"/> that wraps the specified expression.</returns>
            private WrappedExpression InternLocal(Expression expression)
            {
                WrappedExpression wrappedExpression;
                if (this.TryFindExpression(expression, out wrappedExpression))
                {
                    return wrappedExpression;
                }

                // Owned by this level: if it needs a local, the local and its assignment go into
                // this differentiator's block, which for a child is a loop body.
                wrappedExpression = new IntermediateWrappedExpression(this, expression);
                expressionIndex.Add(expression, wrappedExpression);
                return wrappedExpression;
            }

            /// <summary>
            /// Tries to identify the argument offset of the specified expression.
            /// </summary>
            /// <param name="x">The expression for which to identify the argument offset.</param>
            /// <param name="isVectorArgument">
            /// True if the argument corresponds to a vector; false if the parameter is just the first argument of 
            /// the expression that is being differentiated.
            /// </param>
            /// <param name="index">The offset of the expression.</param>
            /// <returns>True if the parameter is a variable of differentiation; otherwise false.</returns>
            private bool TryGetArgumentOffset(ParameterExpression x, bool isVectorArgument, out int index)
            {
                // Index stays -1 unless the parameter is found in the variables array; the vector
                // and scalar cases report success without an offset.
                index = -1;

                if (isVectorArgument)
                {
                    // For vectors the offset comes from the element access itself, so only the
                    // identity of the vector parameter is checked here.
                    return (x == this.vectorVariable);
                }
                else if (x == this.scalarVariable)
                {
                    return true;
                }
                else if (this.variables != null)
                {
                    // Example: with variables (a, b, c), parameter c yields index 2 and true; a
                    // parameter not in the array yields -1 and false.
                    index = Array.IndexOf(this.variables, x);
                    return (index >= 0);
                }
                else
                {
                    return false;
                }
            }

            #region Factory methods for derivative expressions

            /// <summary>
            /// Builds left + right with light folding while adjoint terms are made: a + (-b)
            /// becomes a - b, a zero on either side is dropped, and two constants are summed, so
            /// Add(2.0, 3.0) yields Constant(5.0). Constants are read as boxed doubles, so an int
            /// constant here makes the cast throw.
            /// </summary>
            private static Expression Add(Expression left, Expression right)
            {
                if (right.NodeType == ExpressionType.Negate)
                {
                    return Subtract(left, ((UnaryExpression)right).Operand);
                }

                var leftConstantExpression = left as ConstantExpression;
                if (leftConstantExpression != null)
                {
                    if ((double)leftConstantExpression.Value == 0.0)
                    {
                        return right;
                    }
                }

                var rightConstantExpression = right as ConstantExpression;
                if (rightConstantExpression != null)
                {
                    if ((double)rightConstantExpression.Value == 0.0)
                    {
                        return left;
                    }
                }

                if (leftConstantExpression != null && rightConstantExpression != null)
                {
                    return Expression.Constant((double)leftConstantExpression.Value + (double)rightConstantExpression.Value);
                }

                return Expression.Add(left, right);
            }

            /// <summary>
            /// Mirrors Add: a - (-b) becomes a + b, 0 - b becomes -b, a - 0 stays a, and two
            /// constants are subtracted, so Subtract(3.0, 1.0) yields Constant(2.0), as used for
            /// the exponent in the power rule.
            /// </summary>
            private static Expression Subtract(Expression left, Expression right)
            {
                if (right.NodeType == ExpressionType.Negate)
                {
                    return Add(left, ((UnaryExpression)right).Operand);
                }

                var leftConstantExpression = left as ConstantExpression;
                if (leftConstantExpression != null)
                {
                    if ((double)leftConstantExpression.Value == 0.0)
                    {
                        return Negate(right);
                    }
                }

                var rightConstantExpression = right as ConstantExpression;
                if (rightConstantExpression != null)
                {
                    if ((double)rightConstantExpression.Value == 0.0)
                    {
                        return left;
                    }
                }

                if (leftConstantExpression != null && rightConstantExpression != null)
                {
                    return Expression.Constant((double)leftConstantExpression.Value - (double)rightConstantExpression.Value);
                }

                return Expression.Subtract(left, right);
            }

            /// <summary>
            /// Drops a factor of one on either side and folds two constants, so Multiply(1.0, u)
            /// returns u and Multiply(2.0, 3.0) returns 6.0; a zero factor is kept as it is.
            /// </summary>
            private static Expression Multiply(Expression left, Expression right)
            {
                var leftConstantExpression = left as ConstantExpression;
                if (leftConstantExpression != null)
                {
                    if ((double)leftConstantExpression.Value == 1.0)
                    {
                        return right;
                    }
                }

                var rightConstantExpression = right as ConstantExpression;
                if (rightConstantExpression != null)
                {
                    if ((double)rightConstantExpression.Value == 1.0)
                    {
                        return left;
                    }
                }

                if (leftConstantExpression != null && rightConstantExpression != null)
                {
                    return Expression.Constant((double)leftConstantExpression.Value * (double)rightConstantExpression.Value);
                }

                return Expression.Multiply(left, right);
            }

            /// <summary>
            /// Only a constant divisor is simplified: u / 1 returns u, and a constant over a
            /// constant is folded, so 6.0 / 3.0 gives 2.0.
            /// </summary>
            private static Expression Divide(Expression left, Expression right)
            {
                var rightConstantExpression = right as ConstantExpression;
                if (rightConstantExpression != null)
                {
                    if ((double)rightConstantExpression.Value == 1.0)
                    {
                        return left;
                    }
                    var leftConstantExpression = left as ConstantExpression;
                    if (leftConstantExpression != null)
                    {
                        return Expression.Constant((double)leftConstantExpression.Value / (double)rightConstantExpression.Value);
                    }

                }
                return Expression.Divide(left, right);
            }

            /// <summary>
            /// Only a constant exponent is simplified: u ^ 1 returns u, and two constants are
            /// folded with Math.Pow, so 2.0 ^ 3.0 gives 8.0.
            /// </summary>
            private static Expression Power(Expression left, Expression right)
            {
                var rightConstantExpression = right as ConstantExpression;
                if (rightConstantExpression != null)
                {
                    if ((double)rightConstantExpression.Value == 1.0)
                    {
                        return left;
                    }
                    var leftConstantExpression = left as ConstantExpression;
                    if (leftConstantExpression != null)
                    {
                        return Expression.Constant(Math.Pow((double)leftConstantExpression.Value, (double)rightConstantExpression.Value));
                    }

                }
                return Expression.Power(left, right);
            }

            /// <summary>
            /// Removes a double negation and negates double and int constants directly, so
            /// Negate(Constant(2.0)) is Constant(-2.0) rather than a unary node; constants of other
            /// types get a Negate node.
            /// </summary>
            private static Expression Negate(Expression expression)
            {
                if (expression.NodeType == ExpressionType.Negate)
                {
                    return ((UnaryExpression)expression).Operand;
                }

                var constantExpression = expression as ConstantExpression;
                if (constantExpression != null)
                {
                    if (expression.Type == typeof(double))
                    {
                        return Expression.Constant(-(double)constantExpression.Value);
                    }
                    else if (expression.Type == typeof(int))
                    {
                        return Expression.Constant(-(int)constantExpression.Value);
                    }
                }
                return Expression.Negate(expression);
            }

            /// <summary>
            /// Inlines a derivative lambda by putting the call's actual arguments, and its object
            /// when there is one, in place of the lambda's parameters.
            /// </summary>
            private static Expression SubstituteArguments(Expression instance, LambdaExpression lambda, IList<Expression> newParameters)
            {
                // Replace parameters with actual parameters
                return BodyReplacingExpressionVisitor.Replace(instance, lambda, newParameters);
            }

            #endregion // Factory methods for expressions

            /// <summary>
            /// Creates a child analyzer.
            /// </summary>
            /// <returns>The child to this analyzer.</returns>
            /// <remarks>
            /// The children to this analyzer represent the levels of the expression analysis.
            /// </remarks>
            private SymbolicDifferentiator CreateChild()
            {
                // The child copies the variables and the target so that variable accesses inside a
                // summand are recognized and write to the same place; it starts with an empty
                // index and its own statement and local lists.
                var child = new SymbolicDifferentiator();
                child.scalarVariable = this.scalarVariable;
                child.vectorVariable = this.vectorVariable;
                child.variables = this.variables;
                child.derivativeTarget = this.derivativeTarget;
                // The parent link lets lookups in the child find terms interned above it.
                child.parent = this;
                return child;
            }

            private void AddStatement(Expression expression)
            {
                // Each statement is simplified before it is stored, so folding such as 1 * u to u
                // also applies to the emitted accumulation statements.
                this.statements.Add(expressionSimplifier.Visit(expression));
            }

            /// <summary>
            /// Indicates whether all partial derivatives were successfully computed.
            /// </summary>
            public bool Succeeded
            {
                get
                {
                    return succeeded;
                }
            }

            /// <summary>
            /// Only variables with a known constant position count toward Succeeded; a scalar
            /// variable, or an element access with a computed index such as x[i] inside a sum,
            /// leaves the flag alone.
            /// </summary>
            private void DefineDerivative(VariableWrappedExpression endExpression, bool succeeded)
            {
                if (endExpression.Position >= 0)
                {
                    this.succeeded &= succeeded;
                }
            }

            /// <summary>
            /// Propagates the adjoint in expression, the derivative of the output with respect to
            /// the node higherDerivative, down the wrapped tree by the chain rule until it reaches
            /// variable wrappers, where it is recorded. A node reached by several paths is visited
            /// once per path, and each path adds its own statement, so contributions only add up.
            /// Example: for x[0] * x[1] with adjoint 1, x[0] receives x[1] and x[1] receives x[0].
            /// The input is returned unchanged so the caller can pass the same tree on to emission.
            /// </summary>
            private Expression AccumulateInto(Expression higherDerivative, Expression expression)
            {
                var wrapped = higherDerivative as WrappedExpression;
                // Intermediate wrappers are dispatched on the operator they wrap; variable and
                // summation wrappers keep Extension and are handled below, and a plain unwrapped
                // node such as a constant falls to the default and contributes nothing.
                var expressionType = wrapped == null ? higherDerivative.NodeType : wrapped.NodeType;

                if (wrapped != null)
                {
                    if (wrapped.Kind == WrappedExpressionKind.Intermediate)
                    {
                        expressionType = wrapped.Expression.NodeType;
                    }
                }

                switch (expressionType)
                {
                    // d(-u)/du = -1, so the operand receives the negated adjoint.
                    case ExpressionType.Negate:
                        {
                            var unaryExpression = wrapped.Expression as UnaryExpression;
                            this.AccumulateInto(unaryExpression.Operand, Negate(expression));
                        }
                        break;
                    // d(u + v) is 1 for both operands, so each receives the adjoint unchanged.
                    case ExpressionType.Add:
                        {
                            var binaryExpression = wrapped.Expression as BinaryExpression;
                            this.AccumulateInto(binaryExpression.Left, expression);
                            this.AccumulateInto(binaryExpression.Right, expression);
                        }
                        break;
                    // u - v passes the adjoint to u and its negation to v.
                    case ExpressionType.Subtract:
                        {
                            var binaryExpression = wrapped.Expression as BinaryExpression;
                            this.AccumulateInto(binaryExpression.Left, expression);
                            this.AccumulateInto(
                                binaryExpression.Right,
                                Negate(expression));
                        }
                        break;
                    // Product rule: each factor receives the adjoint times the other factor, so in
                    // 3 * x the x side receives the adjoint times 3.
                    case ExpressionType.Multiply:
                        {
                            var binaryExpression = wrapped.Expression as BinaryExpression;
                            this.AccumulateInto(
                                binaryExpression.Left,
                                Multiply(expression, binaryExpression.Right));
                            this.AccumulateInto(
                                binaryExpression.Right,
                                Multiply(expression, binaryExpression.Left));
                            break;
                        }
                    // Quotient rule: u / v gives u the adjoint divided by v and gives v the term
                    // -(u * adjoint) / v^2; for u = 1, v = x and adjoint 1 that is -1 / x^2.
                    case ExpressionType.Divide:
                        {
                            var binaryExpression = wrapped.Expression as BinaryExpression;
                            this.AccumulateInto(
                                binaryExpression.Left,
                                Divide(expression, binaryExpression.Right));
                            this.AccumulateInto(
                                binaryExpression.Right,
                                Negate(Divide(
                                    Multiply(
                                        binaryExpression.Left,
                                        expression),
                                    Power(binaryExpression.Right, twoValueExpression))));
                        }
                        break;
                    // Power rule: u ^ v gives u the term adjoint * v * u^(v - 1); for x ^ 3.0 with
                    // adjoint 1, the factory folding leaves 3.0 * x ^ 2.0.
                    case ExpressionType.Power:
                        {
                            var binaryExpression = wrapped.Expression as BinaryExpression;
                            this.AccumulateInto(
                                binaryExpression.Left,
                                Multiply(
                                    expression,
                                    Multiply(
                                        binaryExpression.Right,
                                        Power(
                                            binaryExpression.Left,
                                            Subtract(binaryExpression.Right, oneValueExpression)))));

                            // The exponent receives adjoint * u^v * ln u only when it is not a
                            // constant, since a constant exponent holds no variables.
                            if (binaryExpression.Right.NodeType != ExpressionType.Constant)
                            {
                                this.AccumulateInto(
                                    binaryExpression.Right,
                                    Multiply(
                                        expression,
                                        Multiply(
                                            binaryExpression,
                                            Expression.Call(logMethodInfo, binaryExpression.Left))));
                            }
                        }

                        break;
                    // Calls on a parameter object cannot be differentiated and are rejected,
                    // except for vector element access. For any other call, each argument with a
                    // known symbolic or numerical derivative receives that derivative, with the
                    // actual arguments substituted, times the adjoint.
                    case ExpressionType.Call:
                        {
                            var methodCallExpression = wrapped.Expression as MethodCallExpression;
                            if (methodCallExpression.Object is ParameterExpression)
                            {
                                // An element access on a vector parameter that is not the variable
                                // of differentiation passes nothing further down.
                                if (methodCallExpression.Method != vectorGetItemMethod)
                                {
                                    throw new NotSupportedException("Instance calls and properties are not supported.");
                                }
                            }
                            else
                            {
                                // Argument positions without a derivative, such as non-double
                                // parameters, are skipped. Example: for Math.Sin(u), the lambda x
                                // => Math.Cos(x) becomes Math.Cos(u), and u receives Math.Cos(u)
                                // times the adjoint.
                                for (int i = 0; i < methodCallExpression.Arguments.Count; ++i)
                                {
                                    LambdaExpression lambdaExpression;
                                    bool succeeded = SymbolicMath.TryGetSymbolicOrNumericalDerivative(
                                        methodCallExpression.Method, i, out lambdaExpression);

                                    if (succeeded)
                                    {
                                        this.AccumulateInto(
                                            methodCallExpression.Arguments[i],
                                            Multiply(
                                                SubstituteArguments(methodCallExpression.Object,
                                                    lambdaExpression,
                                                    methodCallExpression.Arguments),
                                                expression));
                                    }
                                }
                            }
                        }

                        break;
                    // Leaves of the wrapped tree: variables record the adjoint, and summations
                    // forward it into their summand.
                    case ExpressionType.Extension:
                        {
                            switch (wrapped.Kind)
                            {
                                case WrappedExpressionKind.Variable:
                                    {
                                        var wrappedExpression = higherDerivative as VariableWrappedExpression;

                                        // The adjoint is run through the analyzer again, so terms
                                        // it shares with the function body resolve to the existing
                                        // wrappers and have their Count raised; the result is then
                                        // recorded on the variable with the current target and
                                        // row.
                                        bool succeeded = wrappedExpression.AccumulateDerivative(
                                            expressionAnalyzer.Visit(expression), derivativeTarget, rowIndex);
                                        this.DefineDerivative(wrappedExpression, succeeded);
                                        break;
                                    }
                                // The derivative of a sum with respect to each of its terms is 1,
                                // so the same adjoint goes to the analyzed summand body, and the
                                // child differentiator records the term-wise derivatives at its
                                // own level.
                                case WrappedExpressionKind.Summation:
                                    var summationWrappedExpression = higherDerivative as SummationWrappedExpression;
                                    summationWrappedExpression.Deriver.AccumulateInto(
                                        summationWrappedExpression.Body,
                                        expression);

                                    break;
                            }
                        }
                        break;
                    // Lambdas and any other node types, such as constants and parameters that are
                    // not variables, contribute no derivative.
                    case ExpressionType.Lambda:
                        break;
                    default:
                        break;
                }
                return higherDerivative;
            }

            private void InitializeDerivative()
            {
                int length = 0;
                Expression zeroExpression = null;

                // Initialize derivative to zero
                if (derivativeTarget.Type == typeof(double))
                {
                    zeroExpression = Expression.Constant(0.0, typeof(double));
                }
                else if (derivativeTarget.Type.IsArray)
                {
                    zeroExpression = Expression.NewArrayBounds(typeof(double), Expression.Constant(length));
                }
                else if (derivativeTarget.Type == typeof(Vector<double>))
                {
                    var mi = typeof(Vector<double>).GetMethod("Create", new Type[] { typeof(int) });
                    zeroExpression = Expression.Call(derivativeTarget, mi, Expression.Constant(length));
                }
                else if (derivativeTarget.Type == typeof(Matrix<double>))
                {
                    var mi = typeof(Vector<double>).GetMethod("Create", new Type[] { typeof(int), typeof(int) });
                    zeroExpression = Expression.Call(derivativeTarget, mi, Expression.Constant(length));
                }

                this.AddStatement(Expression.Assign(this.derivativeTarget, zeroExpression));
            }

            /// <summary>
            /// Emits the statement that zeroes the target. It has to precede AccumulateDerivatives,
            /// which emits the accumulation statements that AccumulateInto only parked on the
            /// variables. A target of another type gets no statement.
            /// </summary>
            private void ClearDerivative()
            {
                if (derivativeTarget.Type == typeof(double))
                {
                    this.AddStatement(Expression.Assign(this.derivativeTarget, Expression.Constant(0.0, typeof(double))));
                }
                else if (derivativeTarget.Type.IsArray)
                {
                    // Arrays are cleared over their whole length through Array.Clear(target, 0,
                    // target.Length).
                    var mi = typeof(Array).GetMethod("Clear");
                    var lengthProperty = ReflectionExtensions.GetPropertyGetter(typeof(Array), "Length");
                    this.AddStatement(
                        Expression.Call(mi,
                            derivativeTarget,
                            Expression.Constant(0, typeof(int)),
                            Expression.Property(derivativeTarget, lengthProperty)));
                }
                else if (derivativeTarget.Type == typeof(Vector<double>))
                {
                    var mi = typeof(Vector<double>).GetMethod("SetToZero");
                    this.AddStatement(Expression.Call(derivativeTarget, mi));
                }
                else if (derivativeTarget.Type == typeof(Matrix<double>))
                {
                    var mi = typeof(Matrix<double>).GetMethod("SetToZero");
                    this.AddStatement(Expression.Call(derivativeTarget, mi));
                }
            }


            /// <summary>
            /// Emits all pending statements and locals for the wrapped tree and returns an
            /// expression for the function value built from those locals; the two flags are handed
            /// to DerivativeAccumulator.
            /// </summary>
            private Expression AccumulateDerivatives(DerivativeOutput valueOutput, DerivativeOutput derivativeOutput, Expression overall)
            {
                return new DerivativeAccumulator(this, valueOutput, derivativeOutput).Visit(overall);
            }

            /// <summary>
            /// Builds (x, dx) =&gt; dx, where dx is filled with the gradient of function at x; the
            /// caller supplies dx and gets the same vector back.
            /// </summary>
            public static Expression<Func<Vector<double>, Vector<double>, Vector<double>>> CreateFullGradientExpression(Expression<Func<Vector<double>, double>> function)
            {
                var variable = function.Parameters[0];
                var gradientParameter = Expression.Parameter(typeof(Vector<double>), "@dx");

                // true marks the parameter as a vector, so only element accesses on it are treated
                // as variables.
                var differentiator = new SymbolicDifferentiator(variable, true);
                differentiator.derivativeTarget = gradientParameter;

                // Step 1: Simplify
                var simplified = differentiator.expressionAnalyzer.Visit(function.Body);

                // Step 2: Compute derivatives
                var derivatives = differentiator.AccumulateInto(simplified, oneValueExpression);

                // Step 3: Clear derivatives to zero
                differentiator.ClearDerivative();

                // Step 4: Accumulate derivatives
                differentiator.AccumulateDerivatives(DerivativeOutput.Partial, DerivativeOutput.Full, derivatives);

                // Added directly, bypassing the simplifier, as the last block expression, so the
                // block returns dx.
                differentiator.statements.Add(gradientParameter);

                // The block declares the locals collected during emission; its statements start
                // with the zeroing, followed by local assignments and accumulations in the order
                // they were emitted.
                return Expression.Lambda<Func<Vector<double>, Vector<double>, Vector<double>>>(
                    Expression.Block(differentiator.locals,
                        differentiator.statements),
                    variable,
                    gradientParameter);
            }

            /// <summary>
            /// Builds a FunctionWithDerivative that writes f'(x) through a by-reference double and
            /// returns f(x).
            /// </summary>
            public static Expression<FunctionWithDerivative> CreateValueAndDerivativeExpression(Expression<Func<double, double>> function)
            {
                var variable = function.Parameters[0];
                // A by-reference parameter, so the += and -= statements on it update the caller's
                // variable.
                var derivativeParameter = Expression.Parameter(typeof(double).MakeByRefType(), "@dx");

                var differentiator = new SymbolicDifferentiator(variable, false);
                differentiator.derivativeTarget = derivativeParameter;

                // Step 1: Simplify
                var simplified = differentiator.expressionAnalyzer.Visit(function.Body);

                // Step 2: Compute derivatives
                var derivatives = differentiator.AccumulateInto(simplified, oneValueExpression);

                // Step 3: Clear derivatives to zero
                differentiator.ClearDerivative();

                // Step 4: Accumulate derivatives
                var valueExpression = differentiator.AccumulateDerivatives(DerivativeOutput.Partial, DerivativeOutput.Full, derivatives);

                // The original, unwrapped function body is appended as the return value, so f(x)
                // is evaluated again after the derivative statements.
                differentiator.statements.Add(function.Body);
                return Expression.Lambda<FunctionWithDerivative>(
                                Expression.Block(differentiator.locals, differentiator.statements),
                                variable,
                                derivativeParameter);
            }

            /// <summary>
            /// Builds x =&gt; f'(x); the derivative lives in a local of the block rather than in a
            /// parameter.
            /// </summary>
            public static Expression<Func<double, double>> CreateDerivativeExpression(Expression<Func<double, double>> function)
            {
                var variable = function.Parameters[0];
                // A plain double; AccumulateDerivative emits dx += ... or dx -= ... on it.
                var derivativeParameter = Expression.Parameter(typeof(double),  "@dx");

                var differentiator = new SymbolicDifferentiator(variable, false);
                differentiator.derivativeTarget = derivativeParameter;

                // Step 1: Simplify
                var simplified = differentiator.expressionAnalyzer.Visit(function.Body);

                // Step 2: Compute derivatives
                var derivatives = differentiator.AccumulateInto(simplified, oneValueExpression);

                // Step 3: Clear derivatives to zero
                differentiator.ClearDerivative();

                // Step 4: Accumulate derivatives
                var valueExpression = differentiator.AccumulateDerivatives(DerivativeOutput.None, DerivativeOutput.Partial, derivatives);

                // Declared as a block local, so the lambda below needs only x; ClearDerivative's
                // assignment of 0 comes before any use.
                differentiator.locals.Add(derivativeParameter);
                // Last expression, so the block returns the accumulated derivative.
                differentiator.statements.Add(derivativeParameter);
                return Expression.Lambda<Func<double, double>>(
                                Expression.Block(differentiator.locals, differentiator.statements),
                                variable);
            }

            /// <summary>
            /// Returns a bare block, not a lambda, that zeroes derivative and then adds the partial
            /// derivative with respect to each of variables into slot i, where i is the variable's
            /// position in the array; the caller declares derivative and the variables.
            /// </summary>
            public static Expression CreatePartialDerivativesExpression(Expression expression, ParameterExpression[] variables, ParameterExpression derivative)
            {
                var differentiator = new SymbolicDifferentiator(variables);
                differentiator.derivativeTarget = derivative;

                // Step 1: Simplify
                var simplified = differentiator.expressionAnalyzer.Visit(expression);

                // Step 2: Compute derivatives
                var derivatives = differentiator.AccumulateInto(simplified, oneValueExpression);

                // Step 3: Clear derivatives to zero
                differentiator.ClearDerivative();

                // Step 4: Accumulate derivatives
                var valueExpression = differentiator.AccumulateDerivatives(DerivativeOutput.None, DerivativeOutput.Full, derivatives);

                // The block's value is its last emitted statement; no return expression is
                // appended.
                return Expression.Block(differentiator.locals, differentiator.statements);
            }

            /// <summary>
            /// Same as the overload below, with the completeness flag discarded.
            /// </summary>
            public static Expression<Func<Vector<double>, Vector<double>, double>> CreateFunctionAndGradientExpression(Expression<Func<Vector<double>, double>> function)
            {
                bool yieldsAllDerivatives;
                return SymbolicDifferentiator.CreateFunctionAndGradientExpression(function, out yieldsAllDerivatives);
            }

            /// <summary>
            /// Builds (x, dx) =&gt; f(x) that also fills dx with the gradient; yieldsAllDerivatives
            /// reports Succeeded once everything is processed.
            /// </summary>
            public static Expression<Func<Vector<double>, Vector<double>, double>> CreateFunctionAndGradientExpression(Expression<Func<Vector<double>, double>> function, out bool yieldsAllDerivatives)
            {
                var variable = function.Parameters[0];
                var gradientParameter = Expression.Parameter(typeof(Vector<double>), "@dx");

                var differentiator = new SymbolicDifferentiator(variable, true);
                differentiator.derivativeTarget = gradientParameter;

                // Step 1: Simplify
                var simplified = differentiator.expressionAnalyzer.Visit(function.Body);

                // Step 2: Compute derivatives
                var derivatives = differentiator.AccumulateInto(simplified, oneValueExpression);

                // Step 3: Clear derivatives to zero
                differentiator.ClearDerivative();

                // Step 4: Accumulate derivatives
                var valueExpression = differentiator.AccumulateDerivatives(DerivativeOutput.Partial, DerivativeOutput.Full, derivatives);
                // The value, rebuilt from the emitted locals, goes through the simplifier and
                // becomes the last statement, so the block returns f(x) after the gradient is
                // accumulated.
                differentiator.AddStatement(valueExpression);

                var expression =  Expression.Lambda<Func<Vector<double>, Vector<double>, double>>(
                                    Expression.Block(differentiator.locals, differentiator.statements),
                                    variable,
                                    gradientParameter);

                // Succeeded is updated while AccumulateInto records adjoints, so any point after
                // step 2 gives its final value.
                yieldsAllDerivatives = differentiator.Succeeded;

                return expression;
            }


            /// <summary>
            /// Like CreateFullGradientExpression but emitted with no value output, so summations
            /// referenced once keep no running total of their own.
            /// </summary>
            public static Expression<Func<Vector<double>, Vector<double>, Vector<double>>> CreateGradientExpression(
                Expression<Func<Vector<double>, double>> function)
            {
                var variable = function.Parameters[0];
                var gradientParameter = Expression.Parameter(typeof(Vector<double>), "@dx");

                var differentiator = new SymbolicDifferentiator(variable, true);
                differentiator.derivativeTarget = gradientParameter;

                // Step 1: Simplify
                var simplified = differentiator.expressionAnalyzer.Visit(function.Body);

                // Step 2: Compute derivatives
                var derivatives = differentiator.AccumulateInto(simplified, oneValueExpression);

                // Step 3: Clear derivatives to zero
                differentiator.ClearDerivative();

                // Step 4: Accumulate derivatives
                var valueExpression = differentiator.AccumulateDerivatives(DerivativeOutput.None, DerivativeOutput.Full, derivatives);

                // Returns dx as the block value.
                differentiator.statements.Add(gradientParameter);
                return Expression.Lambda<Func<Vector<double>, Vector<double>, Vector<double>>>(
                                Expression.Block(differentiator.locals, differentiator.statements),
                                variable,
                                gradientParameter);
            }

            /// <summary>
            /// Builds x =&gt; gradient, allocating the result inside the generated code instead of
            /// taking it from the caller.
            /// </summary>
            public static Expression<Func<Vector<double>, Vector<double>>> CreateGradientOnlyExpression(Expression<Func<Vector<double>, double>> function)
            {
                var variable = function.Parameters[0];
                var jacobianParameter = Expression.Parameter(typeof(Vector<double>), "@dx");

                var differentiator = new SymbolicDifferentiator(variable, true);
                differentiator.derivativeTarget = jacobianParameter;

                // Step 1: Simplify
                var simplified = differentiator.expressionAnalyzer.Visit(function.Body);

                // Step 2: Compute derivatives
                var derivatives = differentiator.AccumulateInto(simplified, oneValueExpression);

                // Step 3: Clear derivatives to zero
                // The gradient is a block local sized like the argument.
                differentiator.locals.Add(jacobianParameter);
                // Cloning x gives a vector of the same length to serve as the gradient;
                // ClearDerivative then zeroes it, so none of x's values remain in the result.
                differentiator.statements.Add(Expression.Assign(jacobianParameter,
                    Expression.Convert(Expression.Call(variable, "Clone", null), typeof(Vector<double>))));
                differentiator.ClearDerivative();

                // Step 4: Accumulate derivatives
                var valueExpression = differentiator.AccumulateDerivatives(DerivativeOutput.None, DerivativeOutput.Full, derivatives);

                // Returns the freshly allocated gradient vector.
                differentiator.statements.Add(jacobianParameter);
                return Expression.Lambda<Func<Vector<double>, Vector<double>>>(
                                Expression.Block(differentiator.locals, differentiator.statements),
                                variable);
            }

            /// <summary>
            /// Builds (x, J) =&gt; J with row k of J holding the gradient of the k-th function. One
            /// differentiator serves every row, so terms common to several functions are interned
            /// once, and per-row statements differ in their row constant. With no functions,
            /// differentiator stays null and the ClearDerivative call throws
            /// NullReferenceException.
            /// </summary>
            public static Expression<Func<Vector<double>, Matrix<double>, Matrix<double>>> CreateJacobianExpression(IEnumerable<Expression<Func<Vector<double>, double>>> functions)
            {
                var jacobianMatrix = Expression.Parameter(typeof(Matrix<double>), "@J");

                ParameterExpression parameter = null;
                SymbolicDifferentiator differentiator = null;
                var rows = new List<Expression>();

                foreach (var f in functions)
                {
                    var variable = f.Parameters[0];
                    var body = f.Body;
                    // The first function fixes the vector parameter used by the whole lambda.
                    if (parameter == null)
                    {
                        parameter = variable;
                        differentiator = new SymbolicDifferentiator(parameter, true);
                        differentiator.derivativeTarget = jacobianMatrix;
                    }
                    else if (parameter != variable)
                    {
                        // A function written with a different parameter object has its body
                        // rewritten onto the first parameter, so its element accesses are
                        // recognized as the same variables.
                        body = BodyReplacingExpressionVisitor.Replace(null, f, new Expression[] { parameter }); 
                    }

                    // Initialize row index
                    differentiator.rowIndex = Expression.Constant(rows.Count);

                    // Step 1: Simplify
                    var simplified = differentiator.expressionAnalyzer.Visit(body);

                    // Step 2: Compute derivatives
                    rows.Add(differentiator.AccumulateInto(simplified, oneValueExpression));
                }

                // Step 3: Clear derivatives to zero
                differentiator.ClearDerivative();

                // Step 4: Accumulate derivatives
                foreach (var expression in rows)
                {
                    // Each row's wrapped tree is emitted in order into the same block after the
                    // single clear of J; only the emitted statements matter here.
                    differentiator.AccumulateDerivatives(DerivativeOutput.None, DerivativeOutput.Full, expression);
                }

                // Step 5: Return
                differentiator.statements.Add(jacobianMatrix);
                // J is both the second parameter and the return value; it is not allocated here,
                // so the caller passes a matrix.
                return Expression.Lambda<Func<Vector<double>, Matrix<double>, Matrix<double>>>(
                                Expression.Block(differentiator.locals, differentiator.statements),
                                parameter,
                                jacobianMatrix);
            }

            /// <summary>
            /// Base class for wrapped expressions.
            /// </summary>
            private abstract class WrappedExpression : Expression
            {
                /// <summary>
                /// The encapsulated expression.
                /// </summary>
                private Expression expression;

                /// <summary>
                /// The number of references to the expression.
                /// </summary>
                private int count;

                /// <summary>
                /// The kind of wrapped expression.
                /// </summary>
                /// <returns>
                /// The kind of this expression.
                /// </returns>
                public abstract WrappedExpressionKind Kind { get; }

                /// <summary>
                /// Every wrapper starts with one reference; each later lookup of an equal
                /// expression raises Count.
                /// </summary>
                public WrappedExpression(Expression expression)
                {
                    this.Expression = expression;
                    this.Count = 1;
                }

                /// <summary>
                /// Gets the value specified upon construction.
                /// </summary>
                public Expression Expression
                {
                    get { return expression; }
                    private set { expression = value; }
                }

                /// <summary>
                /// Gets and sets the count of references to this wrapped expression.
                /// </summary>
                public int Count
                {
                    get { return count; }
                    set { count = value; }
                }

                /// <summary>
                /// Gets the public value for <see cref="P:System.Linq.Expressions.Expression.NodeType"/>.
                /// </summary>
                /// <returns>
                /// One of the enumeration values.
                /// </returns>
                public override ExpressionType NodeType
                {
                    // Always Extension, so visitors call VisitExtension, and the differentiator
                    // tells the kinds apart through Kind.
                    get { return ExpressionType.Extension; }
                }

                /// <summary>
                /// Gets a value indicating whether this node can be reduced.
                /// </summary>
                /// <returns>
                /// Returns true if this node can be reduced, otherwise returns false.
                /// </returns>
                public override bool CanReduce
                {
                    // Reducible to the wrapped expression, so code that reduces extension nodes,
                    // such as the structural comparer, sees the inner expression in its place.
                    get { return true; }
                }

                /// <summary>
                /// Gets the static type of the expression that this expression represents.
                /// </summary>
                /// <returns>
                /// The System.Type object that represents the static type of the expression that this expression represents.
                /// </returns>
                public override Type Type
                {
                    // Mirrors the wrapped expression's type, so wrappers can serve as operands of
                    // typed nodes such as Expression.Multiply.
                    get { return Expression.Type; }
                }

                /// <summary>
                /// Reduces this expression to the wrapped expression.
                /// </summary>
                /// <returns>
                /// The reduced expression.
                /// </returns>
                public override Expression Reduce()
                {
                    return this.Expression;
                }

                /// <summary>
                /// Creates a <see cref="T:System.String"/> representation of the Expression.
                /// </summary>
                /// <returns>
                /// A <see cref="T:System.String"/> representation of the Expression.
                /// </returns>
                public override string ToString()
                {
                    return this.Expression.ToString();
                }
            }

            /// <summary>
            /// Wraps an intermediate expression so that it can be shared and stored in a local.
            /// </summary>
            private class IntermediateWrappedExpression : WrappedExpression
            {
                /// <summary>
                /// Differentiator whose block receives the assignment to Local; for terms interned
                /// at the top, this is the root.
                /// </summary>
                private SymbolicDifferentiator deriver;

                /// <summary>
                /// The local holding the value once DerivativeAccumulator decides the term needs
                /// one; null until then.
                /// </summary>
                private ParameterExpression local;

                public IntermediateWrappedExpression(SymbolicDifferentiator deriver, Expression expression)
                    : base(expression)
                {
                    Deriver = deriver;
                }

                /// <summary>
                /// Gets and sets the deriver with which this expression was analyzed. The deriver defines the parent context.
                /// </summary>
                public SymbolicDifferentiator Deriver
                {
                    get { return deriver; }
                    private set { deriver = value; }
                }

                public ParameterExpression Local
                {
                    get { return local; }
                    set { local = value; }
                }

                #region WrappedExpression members

                /// <summary>
                /// The kind of wrapped expression.
                /// </summary>
                public override WrappedExpressionKind Kind
                {
                    get { return WrappedExpressionKind.Intermediate; }
                }

                #endregion
            }

            /// <summary>
            /// Wraps a variable of differentiation and accumulates its derivative.
            /// </summary>
            private class VariableWrappedExpression : WrappedExpression
            {
                /// <summary>
                /// Index into the target: a constant for a fixed element or parameter position, any
                /// int expression such as a loop index for x[i], or an empty expression in the
                /// scalar case.
                /// </summary>
                private Expression index;
                /// <summary>
                /// Accumulation statements parked by AccumulateDerivative until
                /// DerivativeAccumulator takes them; null when none are pending.
                /// </summary>
                private List<Expression> statements;
                /// <summary>
                /// -1 unless the index is an int constant.
                /// </summary>
                private int position = -1;

                public VariableWrappedExpression(Expression expression, Expression index)
                    : base(expression)
                {
                    Index = index;
                    // Example: index Constant(1) gives Position 1, while a loop index parameter
                    // leaves -1.
                    if (index is ConstantExpression)
                    {
                        if (index.Type == typeof(int))
                        {
                            position = (int)((ConstantExpression)index).Value;
                        }
                    }
                }

                /// <summary>
                /// Gets and sets the index of the variable in the derivative.
                /// </summary>
                public Expression Index
                {
                    get { return index; }
                    set { index = value; }
                }

                /// <summary>
                /// Gets the constant position of the variable, or -1 if it is not known.
                /// </summary>
                public int Position
                {
                    get { return position; }
                }

                #region WrappedExpression members

                /// <summary>
                /// The kind of wrapped expression.
                /// </summary>
                public override WrappedExpressionKind Kind
                {
                    get { return WrappedExpressionKind.Variable; }
                }

                #endregion

                public List<Expression> Statements
                {
                    get { return statements; }
                    private set { statements = value; }
                }

                /// <summary>
                /// Hands over the pending statements and clears them, so a variable visited again
                /// does not emit the same accumulations twice.
                /// </summary>
                public List<Expression> TakeStatements()
                {
                    var result = Statements;
                    Statements = null;
                    return result;
                }

                /// <summary>
                /// The list is created on first use.
                /// </summary>
                private void AddStatement(Expression statement)
                {
                    if (Statements == null)
                    {
                        Statements = new List<Expression>();
                    }
                    Statements.Add(statement);
                }

                /// <summary>
                /// Adds a statement that accumulates the specified derivative into the target.
                /// </summary>
                /// <returns>True if the derivative is a constant; otherwise false.</returns>
                public bool AccumulateDerivative(Expression derivative, Expression target, Expression row)
                {
                    // A leading negation is stripped and turned into -= or a subtraction, so an
                    // adjoint of -u emits target -= u instead of target += -u.
                    bool isNegated = derivative.NodeType == ExpressionType.Negate;
                    if (isNegated)
                    {
                        derivative = (derivative as UnaryExpression).Operand;
                    }
                    // The result reports whether the adjoint, after that step, is a
                    // ConstantExpression; it feeds Succeeded through DefineDerivative.
                    bool isConstant = derivative is ConstantExpression;

                    Expression statement;
                    // The statement's shape follows the target type: a double is updated in place,
                    // an array element by index, a vector element through get_Item and set_Item,
                    // and a matrix element at (row, index); any other type throws
                    // NotSupportedException. Example: adjoint x[1] for x[0] with a vector target
                    // gives dx[0] = dx[0] + x[1].
                    if (target.Type == typeof(double))
                    {
                        statement = isNegated ? Expression.SubtractAssign(target, derivative) : Expression.AddAssign(target, derivative);
                    }
                    else if (target.Type.IsArray)
                    {
                        Expression element = Expression.ArrayAccess(target, Index);
                        statement = isNegated ? Expression.SubtractAssign(element, derivative) : Expression.AddAssign(element, derivative);
                    }
                    else if (target.Type == typeof(Vector<double>))
                    {
                        Expression current = Expression.Call(target, SymbolicMath.vectorGetItemMethod, Index);
                        derivative = isNegated ? Expression.Subtract(current, derivative) : Expression.Add(current, derivative);
                        statement = Expression.Call(target, SymbolicMath.vectorSetItemMethod, Index, derivative);
                    }
                    else if (target.Type == typeof(Matrix<double>))
                    {
                        Expression current = Expression.Call(target, SymbolicMath.matrixGetItemMethod, row, Index);
                        derivative = isNegated ? Expression.Subtract(current, derivative) : Expression.Add(current, derivative);
                        statement = Expression.Call(target, SymbolicMath.matrixSetItemMethod, row, Index, derivative);
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }

                    // Parked on this variable, not on the differentiator, until the emission pass.
                    AddStatement(statement);
                    return isConstant;
                }
            }

            private class SummationWrappedExpression : IntermediateWrappedExpression
            {
                /// <summary>
                /// The <see cref="LambdaExpression"/> to compute the summand.
                /// </summary>
                private LambdaExpression lambdaExpression;

                /// <summary>
                /// The preliminary body of the assembled sum.
                /// </summary>
                private Expression body;

                /// <summary>
                /// Initializes a new instance of the <see cref="SummationWrappedExpression"/> class.
                /// </summary>
                /// <param name="methodCall">
                /// The method call for which the argument is intended.
                /// </param>
                /// <param name="deriver">The expression analyzer used to analyze the summation body.</param>
                public SummationWrappedExpression(MethodCallExpression methodCall, SymbolicDifferentiator deriver)
                    : base(deriver, methodCall)
                {
                    // The first argument of the Sum call must be a lambda; its body is the
                    // summand, which InternSummation later replaces with the analyzed version.
                    this.LambdaExpression = methodCall.Arguments[0] as LambdaExpression;
                    this.Body = this.LambdaExpression.Body;
                }

                /// <summary>
                /// Gets and sets the lambda expression that defines the summand for each iteration.
                /// </summary>
                public LambdaExpression LambdaExpression
                {
                    get { return lambdaExpression; }
                    private set { lambdaExpression = value; }
                }

                /// <summary>
                /// Gets and sets the body of the loop that is assembled to compute the sum.
                /// </summary>
                public Expression Body
                {
                    get { return body; }
                    set { body = value; }
                }

                #region WrappedExpression members

                /// <summary>
                /// The second and third call arguments bound the loop; LoopBuilder runs the index
                /// from the lower bound up to, but not including, the upper one.
                /// </summary>
                public Expression LowerBoundExpression
                {
                    get
                    {
                        return ((MethodCallExpression)this.Expression).Arguments[1];
                    }
                }

                public Expression UpperBoundExpression
                {
                    get
                    {
                        return ((MethodCallExpression)this.Expression).Arguments[2];
                    }
                }

                /// <summary>
                /// The summand lambda's own parameter serves as the loop variable, so references to
                /// it in the body bind to the loop.
                /// </summary>
                public ParameterExpression IndexParameter
                {
                    get
                    {
                        return this.LambdaExpression.Parameters[0];
                    }
                }

                /// <summary>
                /// The kind of wrapped expression.
                /// </summary>
                public override WrappedExpressionKind Kind
                {
                    get { return WrappedExpressionKind.Summation; }
                }

                #endregion
            }

            /// <summary>
            /// Indicates which parts of the result are written while accumulating derivatives.
            /// </summary>
            private enum DerivativeOutput
            {
                /// <summary>
                /// DerivativeAccumulator only tests these values against None, which suppresses
                /// that output.
                /// </summary>
                None = 0,
                Partial = 1,
                Full = 2
            }

            /// <summary>
            /// Selects how AccumulateInto and DerivativeAccumulator treat a wrapper: an
            /// intermediate term, a variable of differentiation, or a summation.
            /// </summary>
            private enum WrappedExpressionKind
            {
                Intermediate = 0,
                Variable = 1,
                Summation = 2
            }

            /// <summary>
            /// Structural equality used for interning, applied after reducing wrappers to what they
            /// wrap. Operands are compared in order, so a + b and b + a are different keys;
            /// constants compare by Value.Equals, so 2.0 and the int 2 differ; node kinds not
            /// listed fall back to reference equality.
            /// </summary>
            private struct ExpressionComparer : IEqualityComparer<Expression>
            {
                bool System.Collections.Generic.IEqualityComparer<System.Linq.Expressions.Expression>.Equals(
                    Expression x, 
                    Expression y)
                {
                    return Equals(x, y);
                }

                public static bool Equals(Expression x, Expression y)
                {
                    if (x == y)
                    {
                        return true;
                    }

                    // Reduce unwraps wrappers, so a wrapper and the expression it holds compare as
                    // equal.
                    x = x.Reduce();
                    y = y.Reduce();

                    if (x.NodeType != y.NodeType)
                    {
                        return false;
                    }

                    switch (x.NodeType)
                    {
                        case ExpressionType.Add:
                        case ExpressionType.Divide:
                        case ExpressionType.Multiply:
                        case ExpressionType.Power:
                        case ExpressionType.Subtract:
                            var rBinaryExpression = x as BinaryExpression;
                            var lBinaryExpression = y as BinaryExpression;
                            if (Equals(rBinaryExpression.Left, lBinaryExpression.Left))
                            {
                                return Equals(rBinaryExpression.Right, lBinaryExpression.Right);
                            }
                            else
                            {
                                return false;
                            }

                        case ExpressionType.Negate:
                            return Equals((x as UnaryExpression).Operand, (y as UnaryExpression).Operand);

                        // Calls match when the method is the same, both are static or their
                        // objects are equal, and every argument matches in order.
                        case ExpressionType.Call:
                            var rm = x as MethodCallExpression;
                            var lm = y as MethodCallExpression;
                            if (rm.Method != lm.Method)
                            {
                                return false;
                            }
                            else if (rm.Object == null)
                            {
                                if (lm.Object != null)
                                {
                                    return false;
                                }
                            }
                            else if (!Equals(rm.Object, lm.Object))
                            {
                                return false;
                            }

                            if (rm.Arguments.Count != lm.Arguments.Count)
                            {
                                return false;
                            }
                            else
                            {
                                for (int i = 0; i < rm.Arguments.Count; ++i)
                                {
                                    if (!Equals(rm.Arguments[i], lm.Arguments[i]))
                                    {
                                        return false;
                                    }
                                }
                            }
                            return true;

                        case ExpressionType.Constant:
                            return (x as ConstantExpression).Value.Equals((y as ConstantExpression).Value);

                        default:
                            return x == y;
                    }
                }

                /// <summary>
                /// Calls hash their method, the object when it is a parameter, and each argument,
                /// shifting the running code left by 3 before each addition; constants hash their
                /// value, and other nodes hash the reduced node itself.
                /// </summary>
                public int GetHashCode(Expression obj)
                {
                    obj = obj.Reduce();

                    switch (obj.NodeType)
                    {
                        case ExpressionType.Call:
                            var methodCall = obj as MethodCallExpression;
                            int code = methodCall.Method.GetHashCode();

                            if (methodCall.Object is ParameterExpression)
                            {
                                code = code ^ methodCall.Object.GetHashCode();
                            }

                            for (int i = 0; i < methodCall.Arguments.Count; ++i)
                            {
                                code = (code << 3) + this.GetHashCode(methodCall.Arguments[i]);
                            }
                            return code;

                        case ExpressionType.Constant:
                            return (obj as ConstantExpression).Value.GetHashCode();

                        default:
                            return obj.GetHashCode();
                    }
                }
            }

            #region Expression analyzers

            /// <summary>
            /// Analyzes expressions and wraps their subexpressions for differentiation.
            /// </summary>
            private class ExpressionAnalyzer : ExpressionVisitor
            {
                /// <summary>
                /// The differentiator that owns the wrapped expressions.
                /// </summary>
                private SymbolicDifferentiator analyzer;

                /// <summary>
                /// Calls to Math.Pow are turned into Power nodes, so the power rule in
                /// AccumulateInto applies to them.
                /// </summary>
                private static MethodInfo powMethod = typeof(Math).GetMethod("Pow");
                private static MethodInfo elementaryPowMethod = typeof(Elementary).GetMethod("Pow");

                /// <summary>
                /// Initializes a new instance of the <see cref="ExpressionAnalyzer"/> class.
                /// </summary>
                /// <param name="analyzer">The differentiator that owns the wrapped expressions.</param>
                public ExpressionAnalyzer(SymbolicDifferentiator analyzer)
                {
                    this.analyzer = analyzer;
                }

                /// <summary>
                /// Lambdas are left as they are, so a Sum call's summand is not analyzed at this
                /// level; InternSummation hands it to a child.
                /// </summary>
                protected override Expression VisitLambda<T>(Expression<T> node)
                {
                    return node;
                }

                /// <summary>
                /// Children are visited first, so every binary node is built from already wrapped
                /// operands. An ArrayIndex on the vector variable becomes a variable wrapper
                /// indexed by its right operand, an ArrayIndex on anything else is kept unwrapped,
                /// and every other binary node is interned at this level.
                /// </summary>
                protected override Expression VisitBinary(BinaryExpression node)
                {
                    var visited = base.VisitBinary(node);
                    if (visited.NodeType == ExpressionType.ArrayIndex)
                    {
                        node = visited as BinaryExpression;

                        var xParameter = node.Left as ParameterExpression;
                        if (xParameter != null)
                        {
                            int index;
                            if (analyzer.TryGetArgumentOffset(xParameter, true, out index))
                            {
                                return analyzer.Intern(node, node.Right);
                            }
                        }
                        return visited;
                    }
                    else
                    {
                        return analyzer.InternLocal(visited);
                    }
                }

                /// <summary>
                /// Works bottom-up like VisitBinary: element access on the vector variable becomes
                /// a variable, Math.Pow becomes an interned Power node, Sum calls go to
                /// InternSummation, and all other calls are interned as intermediates.
                /// </summary>
                protected override Expression VisitMethodCall(MethodCallExpression node)
                {
                    var visited = base.VisitMethodCall(node);
                    node = visited as MethodCallExpression;
                    // The base visitor may return a node that is not a call; that result passes
                    // through unchanged.
                    if (node == null)
                    {
                        return visited;
                    }

                    // Intern vector index access expressions x[i]
                    var xParameter = node.Object as ParameterExpression;
                    if (xParameter != null)
                    {
                        if (node.Method == vectorGetItemMethod)
                        {
                            int index;
                            if (analyzer.TryGetArgumentOffset(xParameter, true, out index))
                            {
                                return analyzer.Intern(node, node.Arguments[0]);
                            }
                        }
                    }
                           
                    if (node.Method == powMethod)
                    {
                        return analyzer.InternLocal(Expression.Power(node.Arguments[0], node.Arguments[1]));
                    }
                    else if (node.Method == sumMethod)
                    {
                        return analyzer.InternSummation(node);
                    }
                    return analyzer.InternLocal(node);
                }

                /// <summary>
                /// Only double-valued unary nodes are interned; others, such as a conversion to
                /// int, are returned untouched, operand included, and add no derivative.
                /// </summary>
                protected override Expression VisitUnary(UnaryExpression node)
                {
                    if (node.Type != typeof(double))
                    {
                        return node;
                    }
                    return analyzer.InternLocal(base.VisitUnary(node));
                }

                /// <summary>
                /// Only a scalar variable or an entry of the variables array becomes a variable
                /// here; the vector parameter itself is recognized only through element accesses.
                /// </summary>
                protected override Expression VisitParameter(ParameterExpression node)
                {
                    int index = 0;
                    if (analyzer.TryGetArgumentOffset(node, false, out index))
                    {
                        if (index < 0)
                        {
                            return analyzer.Intern(node, null);
                        }
                        else
                        {
                            return analyzer.Intern(node, index);
                        }
                    }
                    return node;
                }

                /// <summary>
                /// A member read from a constant, such as a captured variable of a closure, is
                /// interned at the root, and DerivativeAccumulator always gives member reads a
                /// local, so the read happens once.
                /// </summary>
                protected override Expression VisitMember(MemberExpression node)
                {
                    if (node.Expression is ConstantExpression)
                    {
                        return analyzer.InternAtTop(node);
                    }
                    return base.VisitMember(node);
                }
            }

            /// <summary>
            /// Replaces the parameters in the body of a lambda expression with other expressions.
            /// </summary>
            private class BodyReplacingExpressionVisitor : ExpressionVisitor
            {
                /// <summary>
                /// The instance that replaces the object of instance method calls, if any.
                /// </summary>
                private Expression instance;

                /// <summary>
                /// The lambda expression whose body is rewritten.
                /// </summary>
                private LambdaExpression lambdaExpression;

                /// <summary>
                /// The expressions that replace the parameters.
                /// </summary>
                private IList<Expression> newParameters;

                private BodyReplacingExpressionVisitor(Expression instance, LambdaExpression lambdaExpression, IList<Expression> newParameters)
                {
                    this.instance = instance;
                    this.lambdaExpression = lambdaExpression;
                    this.newParameters = newParameters;
                }

                /// <summary>
                /// Array overload of the IList version below; both rewrite only the body and return
                /// it without a lambda around it.
                /// </summary>
                public static Expression Replace(
                    Expression instance,
                    LambdaExpression lambdaExpression,
                    params Expression[] newParameters)
                {
                    var visitor = new BodyReplacingExpressionVisitor(instance, lambdaExpression, newParameters);
                    return visitor.Visit(lambdaExpression.Body);
                }

                /// <summary>
                /// Returns the body of the lambda expression with its parameters replaced.
                /// </summary>
                /// <param name="instance">The instance that replaces the object of instance calls, or null.</param>
                /// <param name="lambdaExpression">The lambda expression whose body is rewritten.</param>
                /// <param name="newParameters">The expressions that replace the parameters.</param>
                /// <returns>The rewritten body.</returns>
                public static Expression Replace(
                    Expression instance,
                    LambdaExpression lambdaExpression,
                    IList<Expression> newParameters)
                {
                    var visitor = new BodyReplacingExpressionVisitor(instance, lambdaExpression, newParameters);
                    return visitor.Visit(lambdaExpression.Body);
                }

                /// <summary>
                /// Maps the node's position among the lambda parameters to newParameters. With an
                /// instance, the first lambda parameter stands for the object and shifts to -1, so
                /// it is kept, and instance calls are rewritten below instead; for a lambda (c, x)
                /// with an instance, x moves to slot 0. Parameters the lambda does not declare are
                /// kept.
                /// </summary>
                protected override Expression VisitParameter(ParameterExpression node)
                {
                    int index = this.lambdaExpression.Parameters.IndexOf(node);
                    if (this.instance != null)
                    {
                        index--;
                    }
                    if (index < 0)
                    {
                        return node;
                    }
                    else
                    {
                        return this.newParameters[index];
                    }
                }

                /// <summary>
                /// With an instance, every instance call in the body has its object replaced by
                /// that instance after its arguments are rewritten; static calls, and every call
                /// when there is no instance, go through unchanged.
                /// </summary>
                protected override Expression VisitMethodCall(MethodCallExpression node)
                {
                    if (this.instance == null)
                    {
                        return base.VisitMethodCall(node);
                    }
                    if (node.Object == null)
                    {
                        return base.VisitMethodCall(node);
                    }
                    else
                    {
                        node = base.VisitMethodCall(node) as MethodCallExpression;
                        return node.Update(this.instance, node.Arguments);
                    }
                }
            }

            /// <summary>
            /// Emits the statements that compute values and accumulate derivatives.
            /// </summary>
            private class DerivativeAccumulator : ExpressionVisitor
            {
                /// <summary>
                /// Differentiator whose statements and locals receive the output; in a summation
                /// pass it is the child, whose block becomes the loop body.
                /// </summary>
                private SymbolicDifferentiator analyzer;

                /// <summary>
                /// When not None, a summation referenced once keeps a running total of its value.
                /// </summary>
                private DerivativeOutput valueOutput;

                /// <summary>
                /// When not None, the statements parked on variables are emitted.
                /// </summary>
                private DerivativeOutput derivativeOutput;

                /// <summary>
                /// Locals this visitor has already reached; a further reference in the same pass
                /// reuses the local without a new assignment.
                /// </summary>
                private List<ParameterExpression> visitedLocals;

                public DerivativeAccumulator(SymbolicDifferentiator analyzer, DerivativeOutput valueOutput, DerivativeOutput derivativeOutput)
                {
                    this.analyzer = analyzer;
                    this.valueOutput = valueOutput;
                    this.derivativeOutput = derivativeOutput;
                    this.visitedLocals = new List<ParameterExpression>();
                }

                /// <summary>
                /// Replaces each wrapper with the expression to use for its value and emits the
                /// statements that compute it along the way; extension nodes that are not wrappers
                /// pass through.
                /// </summary>
                protected override Expression VisitExtension(Expression node)
                {
                    var wrapped = node as WrappedExpression;
                    if (wrapped == null)
                    {
                        return node;
                    }

                    switch (wrapped.Kind)
                    {
                        case WrappedExpressionKind.Variable:
                            var variable = wrapped as VariableWrappedExpression;
                            // Each pending statement is itself visited so that wrappers inside it
                            // become locals or values, then added through the differentiator's
                            // AddStatement, which simplifies it.
                            if (this.derivativeOutput != DerivativeOutput.None && variable.Statements != null)
                            {
                                foreach (var statement in variable.TakeStatements())
                                {
                                    var expression = this.Visit(statement);
                                    this.analyzer.AddStatement(expression);
                                }
                            }
                            // The variable's value is its plain expression, such as x[0], with any
                            // wrappers in the index resolved.
                            return this.Visit(wrapped.Expression);

                        case WrappedExpressionKind.Intermediate:
                            var intermediate = wrapped as IntermediateWrappedExpression;

                            // The inner expression is visited first, so assignments for its
                            // operands are emitted before the assignment for this term.
                            var expression2 = this.Visit(wrapped.Expression);
                            // Terms with more than one reference, and every member read, are
                            // computed once into a local; a term used once is inlined.
                            if (wrapped.Count > 1 || expression2.NodeType == ExpressionType.MemberAccess)
                            {
                                var index = intermediate.Local;
                                if ((index == null) || (!visitedLocals.Contains(index)))
                                {
                                    var deriver = intermediate.Deriver;
                                    // A new local is made when none exists, or when the owner's
                                    // locals no longer hold it, which happens after a summation
                                    // clears its child's locals between its value and derivative
                                    // loops. The assignment goes into the owner's statements, and
                                    // the local is then marked as reached by this visitor.
                                    if (!deriver.locals.Contains(index))
                                    {
                                        intermediate.Local = index = Expression.Parameter(expression2.Type);
                                        deriver.locals.Add(index);
                                        deriver.AddStatement(
                                            Expression.Assign(index, expression2));
                                    }
                                    visitedLocals.Add(index);
                                }

                                return index;
                            }
                            else
                            {
                                return expression2;
                            }

                        case WrappedExpressionKind.Summation:
                            // We first compute all values, then all derivatives. Since we also need values inside
                            // the sums, we call a second instance of this visitor.
                            var summation = wrapped as SummationWrappedExpression;
                            // The child differentiator made for the summand; its statements become
                            // loop bodies.
                            var newDeriver = summation.Deriver;

                            // A summation used more than once is computed in two loops, one for
                            // its value and one for its derivatives, and its total is kept in a
                            // local that later references reuse.
                            if (wrapped.Count > 1)
                            {
                                // A later reference just reads the total already computed.
                                if (summation.Local != null)
                                {
                                    return summation.Local;
                                }
                                // This visitor emits values only, so no parked derivative
                                // statements are flushed into the first loop.
                                var valueVisitor =
                                    new DerivativeAccumulator(newDeriver, DerivativeOutput.Partial, DerivativeOutput.None);
                                // We need a local variable for accumulating the sums. It is by definition a double.
                                var localVariable = Expression.Parameter(typeof(double));
                                summation.Local = localVariable;

                                // Add a statement which initializes this local variable to zero
                                // Must be done before we create the products because someone may depend on it
                                analyzer.locals.Add(localVariable);
                                analyzer.AddStatement(
                                    Expression.Assign(localVariable, Expression.Constant(0.0)));

                                // Visit the body to compute the summand
                                var productBody = valueVisitor.Visit(summation.Body);
                                // Add a statement which adds to the sum as needed
                                newDeriver.AddStatement(
                                    Expression.AddAssign(localVariable, productBody));

                                // A loop body with a single statement is used as it is; more
                                // statements are wrapped in a block that declares the child's
                                // locals.
                                var loopBody = newDeriver.statements.Count == 1 ?
                                    newDeriver.statements[0]
                                    : Expression.Block(newDeriver.locals, newDeriver.statements);
                                // The bounds are visited by this accumulator, so wrapped bound
                                // expressions are resolved at this level, outside the loop.
                                var loopExpression = LoopBuilder.CreateForLoop(
                                    summation.IndexParameter,
                                    Visit(summation.LowerBoundExpression),
                                    Visit(summation.UpperBoundExpression),
                                    loopBody);
                                analyzer.AddStatement(loopExpression);
                                // The child's lists are emptied so the derivative pass builds its
                                // loop body from scratch; locals created in the value pass are no
                                // longer found and are made again.
                                newDeriver.statements.Clear();
                                newDeriver.locals.Clear();

                                // The second time, we accumulate the derivatives of the summands
                                var visitor = new DerivativeAccumulator(
                                    newDeriver,
                                    DerivativeOutput.None,
                                    this.derivativeOutput);
                                // This pass flushes the derivative statements, and the locals they
                                // need, into the child; the summand value it returns is not added
                                // to the loop.
                                productBody = visitor.Visit(summation.Body);

                                loopBody = newDeriver.statements.Count == 1 ?
                                    newDeriver.statements[0]
                                    : Expression.Block(newDeriver.locals, newDeriver.statements);
                                loopExpression = LoopBuilder.CreateForLoop(
                                    summation.IndexParameter,
                                    Visit(summation.LowerBoundExpression),
                                    Visit(summation.UpperBoundExpression),
                                    loopBody);
                                analyzer.AddStatement(loopExpression);

                                // Later uses of the sum read its total from this local.
                                return localVariable;
                            }
                            else
                            {
                                // A summation used once needs a single loop, in which the same
                                // visitor emits the derivative statements and, when values are
                                // wanted, the running total.
                                ParameterExpression resultVariable = null;
                                var derivativeComputingVisitor = new DerivativeAccumulator(newDeriver, valueOutput, derivativeOutput);

                                // We need a local variable for accumulating the sums. It is by definition a double.
                                if (this.valueOutput != DerivativeOutput.None)
                                {
                                    // Declared at this level, outside the loop, and set to 0.0
                                    // before the loop starts.
                                    resultVariable = Expression.Parameter(typeof(double));
                                    analyzer.locals.Add(resultVariable);

                                    // Add a statement which initializes this local variable to zero
                                    analyzer.AddStatement(
                                        Expression.Assign(resultVariable, Expression.Constant(0.0)));
                                }

                                // Visiting the summand flushes its parked derivative statements
                                // into the child and returns the expression for one term's value.
                                var productBody = derivativeComputingVisitor.Visit(summation.Body);

                                if (this.valueOutput != DerivativeOutput.None)
                                {
                                    // Add a statement which adds to the sum as needed
                                    newDeriver.AddStatement(
                                        Expression.AddAssign(resultVariable, productBody));
                                }

                                // Always a block here, even for a single statement.
                                var loopBody = Expression.Block(newDeriver.locals, newDeriver.statements);
                                var loopExpression = LoopBuilder.CreateForLoop(
                                    summation.IndexParameter,
                                    Visit(summation.LowerBoundExpression),
                                    Visit(summation.UpperBoundExpression),
                                    loopBody);
                                analyzer.AddStatement(loopExpression);

                                // Without value output no total exists, and the wrapper itself is
                                // returned.
                                return resultVariable == null ?
                                    summation : resultVariable;
                            }

                        default:
                            return node;
                    }
                }
            }

            #endregion // Expression analyzers
        }

        /// <summary>
        /// Structural equality with the same rules as the comparer nested in the differentiator:
        /// wrappers are reduced first, operands are compared in order, constants by value, and
        /// other node kinds by reference.
        /// </summary>
        private struct ExpressionEqualityComparer : IEqualityComparer<Expression>
        {
            bool IEqualityComparer<Expression>.Equals(Expression x, Expression y)
            {
                return AreEqual(x, y);
            }

            public static bool AreEqual(Expression x, Expression y)
            {
                if (x == y)
                {
                    return true;
                }

                x = x.Reduce();
                y = y.Reduce();

                if (x.NodeType != y.NodeType)
                {
                    return false;
                }

                switch (x.NodeType)
                {
                    case ExpressionType.Add:
                    case ExpressionType.Divide:
                    case ExpressionType.Multiply:
                    case ExpressionType.Power:
                    case ExpressionType.Subtract:
                        var rBinaryExpression = x as BinaryExpression;
                        var lBinaryExpression = y as BinaryExpression;
                        if (AreEqual(rBinaryExpression.Left, lBinaryExpression.Left))
                        {
                            return AreEqual(rBinaryExpression.Right, lBinaryExpression.Right);
                        }
                        return false;

                    case ExpressionType.Negate:
                        return AreEqual((x as UnaryExpression).Operand, (y as UnaryExpression).Operand);

                    case ExpressionType.Call:
                        var rm = x as MethodCallExpression;
                        var lm = y as MethodCallExpression;
                        if (rm.Method != lm.Method)
                        {
                            return false;
                        }
                        if (rm.Object == null)
                        {
                            if (lm.Object != null)
                            {
                                return false;
                            }
                        }
                        else if (!AreEqual(rm.Object, lm.Object))
                        {
                            return false;
                        }

                        if (rm.Arguments.Count != lm.Arguments.Count)
                        {
                            return false;
                        }
                        for (int i = 0; i < rm.Arguments.Count; ++i)
                        {
                            if (!AreEqual(rm.Arguments[i], lm.Arguments[i]))
                            {
                                return false;
                            }
                        }
                        return true;

                    case ExpressionType.Constant:
                        return (x as ConstantExpression).Value.Equals((y as ConstantExpression).Value);

                    default:
                        return x == y;
                }
            }

            /// <summary>
            /// Same hashing scheme as the nested comparer: calls combine method, parameter object
            /// and arguments with a 3-bit shift, and constants hash their value.
            /// </summary>
            public int GetHashCode(Expression obj)
            {
                obj = obj.Reduce();

                switch (obj.NodeType)
                {
                    case ExpressionType.Call:
                        var methodCall = obj as MethodCallExpression;
                        int code = methodCall.Method.GetHashCode();

                        if (methodCall.Object is ParameterExpression)
                        {
                            code = code ^ methodCall.Object.GetHashCode();
                        }

                        for (int i = 0; i < methodCall.Arguments.Count; ++i)
                        {
                            code = (code << 3) + this.GetHashCode(methodCall.Arguments[i]);
                        }
                        return code;

                    case ExpressionType.Constant:
                        return (obj as ConstantExpression).Value.GetHashCode();

                    default:
                        return obj.GetHashCode();
                }
            }
        }

        #region Helper expressions

        /// <summary>
        /// Builds the counting loops used for summations and products; both declare the index in
        /// their own block, so it is scoped to the loop.
        /// </summary>
        private static class LoopBuilder
        {
            // Creates a loop that runs the index from start up to, but not including, stop.
            public static Expression CreateForLoop(ParameterExpression loopIndex, Expression start, Expression stop, Expression body)
            {
                // Example: start 0 and stop 3 run the body for 0, 1 and 2, and a stop not above
                // start runs it zero times. The test uses LessThan, so start, stop and the index
                // need the same numeric type.
                var breakLabel = Expression.Label();

                return Expression.Block(
                    new ParameterExpression[] { loopIndex },
                    Expression.Assign(loopIndex, start),
                    Expression.Loop(
                        Expression.Block(
                            Expression.IfThen(
                                Expression.Not(Expression.LessThan(loopIndex, stop)),
                                Expression.Break(breakLabel)),
                            body,
                            Expression.PostIncrementAssign(loopIndex)),
                        breakLabel));
            }

            // Creates a loop that runs the index from stop - 1 down to start.
            public static Expression CreateReverseForLoop(ParameterExpression loopIndex, Expression stop, Expression start, Expression body)
            {
                // Example: stop 3 and start 0 run the body for 2, 1 and 0. The index starts at
                // stop minus an int 1, so the index must be an int.
                var breakLabel = Expression.Label();

                return Expression.Block(
                    new ParameterExpression[] { loopIndex },
                    Expression.Assign(loopIndex, Expression.Subtract(stop, Expression.Constant(1, typeof(int)))),
                    Expression.Loop(
                        Expression.Block(
                            Expression.IfThen(
                                Expression.Not(Expression.GreaterThanOrEqual(loopIndex, start)),
                                Expression.Break(breakLabel)),
                            body,
                            Expression.PostDecrementAssign(loopIndex)),
                        breakLabel));
            }
        }

        #endregion // Helper expressions

        #endregion // Symbolic differentiation
    }
}
