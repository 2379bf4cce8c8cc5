/*
 * Rewrites expression trees into simpler equivalents and expands Sum and Product calls into
 * explicit loops. Binary and unary nodes are simplified bottom-up: the operands are visited first,
 * the parent is rebuilt with identity rules, constant folding and sign moves, and some rewritten
 * nodes are visited again so the rules can apply to the result. Sum and Product calls are expanded
 * before their arguments are visited, with the summand body simplified inside the loop, and
 * Math.Pow calls get the same constant-exponent rules as Power nodes. The differentiator runs
 * every statement it emits through this visitor, and Simplify applies it to a whole lambda.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Extreme.Mathematics
{
    public static partial class SymbolicMath
    {
        #region Expression simplifier

        /// <summary>
        /// Simplifies expressions and expands sums and products into loops.
        /// </summary>
        private class ExpressionSimplifier : ExpressionVisitor
        {
            public ExpressionSimplifier()
            {
            }

            /// <summary>
            /// Math.Pow and Math.Sqrt each have one overload, so a lookup by name alone finds it;
            /// the checks below match by MethodInfo identity.
            /// </summary>
            static readonly MethodInfo powMethodInfo = typeof(Math).GetMethod("Pow");
            static readonly MethodInfo sqrtMethodInfo = typeof(Math).GetMethod("Sqrt");

            /// <summary>
            /// Applies only when the exponent is a constant: u^0 becomes 1.0, u^1 becomes u, x^2
            /// becomes x * x for a parameter, and Math.Sqrt(u)^2 becomes u. It returns null when no
            /// rule applies, and callers then keep the node they had. The exponent is read as a
            /// boxed double.
            /// </summary>
            private Expression SimplifyPower(Expression left, Expression right)
            {
                var rConstantExpression = right as ConstantExpression;
                if (rConstantExpression != null)
                {
                    double rValue = (double)rConstantExpression.Value;

                    // Power
                    if (rValue == 0)
                    {
                        return Expression.Constant(1.0);
                    }
                    else if (rValue == 1)
                    {
                        return left;
                    }
                    else if (rValue == 2)
                    {
                        // Only a bare parameter is turned into x * x; any other base, apart from
                        // Math.Sqrt, keeps its Power node.
                        if (left.NodeType == ExpressionType.Parameter)
                        {
                            return Expression.Multiply(left, left);
                        }
                        else if (left.NodeType == ExpressionType.Call)
                        {
                            var methodCallExpression = left as MethodCallExpression;
                            if (methodCallExpression.Method == sqrtMethodInfo)
                            {
                                return methodCallExpression.Arguments[0];
                            }
                        }
                    }
                }
                return null;
            }

            private static double GetDouble(ConstantExpression a)
            {
                if (a.Type == typeof(double))
                {
                    return (double)a.Value;
                }
                else if (a.Type == typeof(int))
                {
                    return (int)a.Value;
                }

                return Convert.ToDouble(a.Value);
            }

            /// <summary>
            /// Both operands are visited first, so the rules below see simplified children; for (0
            /// + a) * 1 the left side first becomes a, and then the product becomes a.
            /// </summary>
            protected override Expression VisitBinary(BinaryExpression node)
            {
                var left = this.Visit(node.Left);
                var right = this.Visit(node.Right);

                var leftConstant = left as ConstantExpression;
                var rightConstant = right as ConstantExpression;

                switch (node.NodeType)
                {
                    // 0 + x -> x; x + 0 -> x
                    case ExpressionType.Add:
                        // a + (-b) is rebuilt as a - b and visited again so the Subtract rules
                        // apply.
                        if (right.NodeType == ExpressionType.Negate)
                        {
                            return this.Visit(Expression.Subtract(left, (right as UnaryExpression).Operand));
                        }
                        // Zero on the left returns the right operand, and two constants are
                        // folded, so 2.0 + 3.0 becomes 5.0.
                        if (leftConstant != null)
                        {
                            if (GetDouble(leftConstant) == 0)
                            {
                                return right;
                            }
                            if (rightConstant != null)
                            {
                                return Expression.Constant(GetDouble(leftConstant) + GetDouble(rightConstant));
                            }
                        }
                        if (rightConstant != null)
                        {
                            if (GetDouble(rightConstant) == 0)
                            {
                                return left;
                            }
                        }

                        // Default: Return the original expression (but considering possible simplifications)
                        if (left == node.Left && right == node.Right)
                        {
                            return node;
                        }
                        return Expression.Add(left, right);

                    // 0 - x -> -x; x - 0 -> x
                    case ExpressionType.Subtract:
                        // a - (-b) becomes a + b and is visited again.
                        if (right.NodeType == ExpressionType.Negate)
                        {
                            return this.Visit(Expression.Add(left, (right as UnaryExpression).Operand));
                        }
                        else if (node.Type == typeof(double))
                        {
                            // Double subtraction: 0 - b becomes -b through the Negate rules, two
                            // constants fold, and a - 0 is a.
                            if (leftConstant != null)
                            {
                                if (GetDouble(leftConstant) == 0)
                                {
                                    return this.Visit(Expression.Negate(right));
                                }
                                if (rightConstant != null)
                                {
                                    return Expression.Constant(GetDouble(leftConstant) - GetDouble(rightConstant));
                                }
                            }
                            if (rightConstant != null)
                            {
                                if (GetDouble(rightConstant) == 0)
                                {
                                    return left;
                                }
                            }
                        }
                        else if (node.Type == typeof(int))
                        {
                            // Int subtraction keeps int arithmetic, so 5 - 3 folds to the int
                            // constant 2.
                            if (leftConstant != null)
                            {
                                if ((int)leftConstant.Value == 0)
                                {
                                    return this.Visit(Expression.Negate(right));
                                }
                                if (rightConstant != null)
                                {
                                    int value = (int)leftConstant.Value - (int)rightConstant.Value;
                                    return Expression.Constant(value);
                                }
                            }
                            if (rightConstant != null)
                            {
                                if ((int)rightConstant.Value == 0)
                                {
                                    return left;
                                }
                            }
                        }

                        // Default: Return the original expression (but considering possible simplifications)
                        if (left == node.Left && right == node.Right)
                        {
                            return node;
                        }
                        return Expression.Subtract(left, right);

                    // 1 * x -> x; x * 1 -> x
                    case ExpressionType.Multiply:
                        // A constant left factor of 1 returns the other side, -1 negates it
                        // through VisitUnary, and two constants fold, as in 2.0 * 3.0 becoming
                        // 6.0.
                        if (leftConstant != null)
                        {
                            double leftValue = GetDouble(leftConstant);

                            if (leftValue == 1)
                            {
                                return right;
                            }
                            if (leftValue == -1)
                            {
                                return this.VisitUnary(Expression.Negate(right));
                            }
                            if (rightConstant != null)
                            {
                                return Expression.Constant(GetDouble(leftConstant) * GetDouble(rightConstant));
                            }
                        }
                        // A right constant of 1 or -1 is handled the same way.
                        if (rightConstant != null)
                        {
                            double rightValue = GetDouble(rightConstant);
                            if (rightValue == 1)
                            {
                                return left;
                            }
                            if (rightValue == -1)
                            {
                                return this.VisitUnary(Expression.Negate(left));
                            }
                            // A constant is merged into a product that already holds one,
                            // converted to that constant's type: (a * 2.0) * 3.0 becomes a * 6.0,
                            // and (2.0 * a) * 3.0 becomes 6.0 * a.
                            if (left.NodeType == ExpressionType.Multiply)
                            {
                                var leftBinaryExpression = left as BinaryExpression;
                                if (leftBinaryExpression.Right.NodeType == ExpressionType.Constant)
                                {
                                    return
                                        Expression.Multiply(
                                            leftBinaryExpression.Left,
                                            Expression.Constant(Convert.ChangeType(GetDouble(leftBinaryExpression.Right as ConstantExpression) * GetDouble(rightConstant), leftBinaryExpression.Right.Type)));
                                }
                                else if (leftBinaryExpression.Left.NodeType == ExpressionType.Constant)
                                {
                                    return
                                        Expression.Multiply(
                                            Expression.Constant(Convert.ChangeType(GetDouble(leftBinaryExpression.Left as ConstantExpression) * GetDouble(rightConstant), leftBinaryExpression.Left.Type)),
                                            leftBinaryExpression.Right);
                                }
                            }
                            // Otherwise the constant is moved to the left, so u * 3.0 becomes 3.0
                            // * u.
                            return Expression.Multiply(right, left);
                        }

                        // Default: Return the original expression (but considering possible simplifications)
                        if (left == node.Left && right == node.Right)
                        {
                            return node;
                        }

                        // Signs are pulled out of products: (-a) * (-b) becomes a * b and (-a) * b
                        // becomes -(a * b), each visited again.
                        if (left.NodeType == ExpressionType.Negate)
                        {
                            var leftUnary = left as UnaryExpression;
                            if (right.NodeType == ExpressionType.Negate)
                            {
                                return this.Visit(Expression.Multiply(leftUnary.Operand, (right as UnaryExpression).Operand));
                            }
                            else
                            {
                                return this.Visit(Expression.Negate(Expression.Multiply(leftUnary.Operand, right)));
                            }
                        }

                        // a * (b / c) is rewritten as (a * b) / c and visited again, so the Divide
                        // rules can fold constants.
                        if (right.NodeType == ExpressionType.Divide)
                        {
                            var rightBinary = right as BinaryExpression;
                            return
                                this.Visit(Expression.Divide(Expression.Multiply(left, rightBinary.Left),
                                    rightBinary.Right));
                        }

                        if (right.NodeType == ExpressionType.Multiply && left.NodeType == ExpressionType.Multiply)
                        {
                            var leftBinary = left as BinaryExpression;
                            var rightBinary = right as BinaryExpression;
                            if (leftBinary.Left.NodeType == ExpressionType.Constant)
                            {
                                if (rightBinary.NodeType == ExpressionType.Constant)
                                {
                                    return Expression.Multiply(
                                            Expression.Multiply(
                                                Expression.Constant((double)(leftBinary.Left as ConstantExpression).Value * (double)(rightBinary.Left as ConstantExpression).Value, typeof(double)),
                                                leftBinary.Right),
                                            rightBinary.Right);
                                }
                            }
                        }

                        return Expression.Multiply(left, right);

                    // x / 1 -> x
                    case ExpressionType.Divide:
                        // Only a constant divisor is simplified: u / 1 is u, and 6.0 / 3.0 folds
                        // to 2.0.
                        if (rightConstant != null)
                        {
                            if (GetDouble(rightConstant) == 1)
                            {
                                return left;
                            }
                            if (leftConstant != null)
                            {
                                return Expression.Constant(GetDouble(leftConstant) / GetDouble(rightConstant));
                            }
                        }

                        // Default: Return the original expression (but considering possible simplifications)
                        if (left == node.Left && right == node.Right)
                        {
                            return node;
                        }
                        return Expression.Divide(left, right);

                    // Powers use only the constant-exponent rules of SimplifyPower.
                    case ExpressionType.Power:
                        return this.SimplifyPower(left, right) ?? node;
                }

                // Other binary node types, such as comparisons, go through the standard visitor.
                return base.VisitBinary(node);
            }

            /// <summary>
            /// Only negation is simplified: --u becomes u, -(a - b) becomes b - a and is visited
            /// again, and a constant operand is negated directly, which reads it as a double.
            /// </summary>
            protected override Expression VisitUnary(UnaryExpression node)
            {
                var operand = this.Visit(node.Operand);
                var constant = operand as ConstantExpression;

                if (node.NodeType == ExpressionType.Negate)
                {
                    if (operand.NodeType == ExpressionType.Negate)
                    {
                        return (operand as UnaryExpression).Operand;
                    }
                    if (operand.NodeType == ExpressionType.Subtract)
                    {
                        var binaryExpression = operand as BinaryExpression;
                        return this.Visit(Expression.Subtract(binaryExpression.Right, binaryExpression.Left));
                    }
                    if (constant != null)
                    {
                        return Expression.Constant(-(double)constant.Value);
                    }
                    // Rebuilt on the visited operand, so simplifications inside it are kept.
                    return Expression.Negate(operand);
                }

                return base.VisitUnary(node);
            }

            /// <summary>
            /// Expands a summation into a loop.
            /// </summary>
            /// <param name="a">The summation call whose first argument is the summand.</param>
            /// <returns>An expression to compute the summation.</returns>
            private Expression ExpandSummation(MethodCallExpression a)
            {
                // Variables
                var resultVariable = Expression.Parameter(typeof(double));
                // The summand lambda's parameter becomes the loop index and the second and third
                // arguments its bounds, so the sum runs from the lower bound up to, but not
                // including, the upper one; for bounds 1 and 4 the body runs for 1, 2 and 3. The
                // block's last expression is the running total, which stays 0.0 for an empty
                // range.
                var indexedMethodCall = a.Arguments[0] as LambdaExpression;
                var indexVariable = indexedMethodCall.Parameters[0];
                var fromExpression = a.Arguments[1];
                // The bounds are used as written; only the summand body is visited.
                var toExpression = a.Arguments[2];

                // Add each term to the result
                var body = Expression.AddAssign(resultVariable, this.Visit(indexedMethodCall.Body));

                // Initialize result to zero, loop, and return result variable at end
                return Expression.Block(
                    new ParameterExpression[] { resultVariable },
                    Expression.Assign(resultVariable, Expression.Constant(0.0)),
                    LoopBuilder.CreateForLoop(indexVariable, fromExpression, toExpression, body),
                    resultVariable);
            }

            /// <summary>
            /// Expands a product into a loop.
            /// </summary>
            /// <param name="a">The product call whose first argument is the factor.</param>
            /// <returns>An expression to compute the product.</returns>
            private Expression ExpandProduct(MethodCallExpression a)
            {
                // Variables
                var resultVariable = Expression.Parameter(typeof(double));
                // Same layout as the summation, but the total starts at 1.0 and is multiplied by
                // each factor, so an empty range yields 1.0; for bounds 1 and 4 with factor
                // (double)i the result is 1 * 2 * 3 = 6.0.
                var indexedMethodCall = a.Arguments[0] as LambdaExpression;
                var indexVariable = indexedMethodCall.Parameters[0];
                var fromExpression = a.Arguments[1];
                var toExpression = a.Arguments[2];

                // Initialize result to one
                var initializationExpression = Expression.Assign(resultVariable, Expression.Constant(1.0));

                // Multiply the result by each factor
                var body = Expression.MultiplyAssign(resultVariable, this.Visit(indexedMethodCall.Body));

                // Create loop
                var loopExpression = LoopBuilder.CreateForLoop(
                        indexVariable,
                        fromExpression,
                        toExpression,
                        body);

                // Return result variable at end
                return Expression.Block(
                    new ParameterExpression[] { resultVariable },
                    initializationExpression,
                    loopExpression,
                    resultVariable);
            }

            /// <summary>
            /// Sum and Product calls are expanded before their arguments are visited, and the
            /// summand body is simplified inside the expansion. Other calls have their arguments
            /// visited first, and Math.Pow then gets the constant-exponent rules, so Math.Pow(u,
            /// 1.0) becomes u.
            /// </summary>
            protected override Expression VisitMethodCall(MethodCallExpression node)
            {
                if (node.Method == sumMethod)
                {
                    return this.ExpandSummation(node);
                }
                else if (node.Method == productMethod)
                {
                    return this.ExpandProduct(node);
                }

                // The cast assumes the base visitor returns a call node.
                node = (MethodCallExpression)base.VisitMethodCall(node);
                if (node.Method == powMethodInfo)
                {
                    return this.SimplifyPower(node.Arguments[0], node.Arguments[1]) ?? node;
                }
                return node;
            }
        }
        #endregion // Expression simplifier
    }
}
