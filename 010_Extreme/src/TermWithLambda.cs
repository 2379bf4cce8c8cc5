/*
 * Stores a lambda expression and its argument names for an expression-kind model term.
 * TermPlaceholder has only an empty constructor.
 */
using Extreme.DataAnalysis.Models;
using System.Linq.Expressions;
using Extreme.Statistics;

namespace Extreme
{
    class TermWithLambda<T> : ModelTerm
    {
        protected Expression<T> lambda;
        protected string[] argNames;

        internal TermWithLambda(Expression<T> lambda, string[] argNames)
        {
            this.lambda = lambda;
            this.argNames = argNames;
        }

        public override ModelTermKind Kind
        {
            get { return ModelTermKind.Expression; }
        }
    }

    class TermPlaceholder<T>
    {
        public TermPlaceholder()
        {
        }
    }
}
