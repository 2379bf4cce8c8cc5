/*
 * Pairs a typed LINQ expression with an array of names as a model term; only Kind is overridden.
 */
using System.Linq.Expressions;
using Extreme.DataAnalysis.Models;

namespace Extreme
{
    internal class ExpressionTerm<A> : ModelTerm
    {
        private Expression<A> expression;
        private string[] names;

        internal ExpressionTerm(Expression<A> t, string[] names)
        {
            this.expression = t;
            this.names = names;
        }

        public override ModelTermKind Kind => ModelTermKind.Expression;
    }
}
