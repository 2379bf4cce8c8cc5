/*
 * Represents a term raised to an integer power. Expansion turns the power into repeated products.
 * Degree 0 becomes the constant term and degree 1 the expanded term itself. Higher degrees become
 * a ProductTerm of the expanded term with a lower power, which is then expanded in turn.
 */
using Extreme.DataAnalysis.Models;
using System;
using Extreme.Statistics;

namespace Extreme
{
    class PolynomialTerm : ModelTerm
    {
        ModelTerm term;
        int degree;

        internal PolynomialTerm(ModelTerm term, int degree)
        {
            this.term = term;
            this.degree = degree;
        }

        public override ModelTermKind Kind
        {
            get { return ModelTermKind.Polynomial; }
        }

        public override bool IsBound
        {
            get { return this.term.IsBound; }
        }

        public override bool Equals(ModelTerm other)
        {
            if (other == null || other.Kind != ModelTermKind.Polynomial) 
            { return false; }
            PolynomialTerm pTerm = other as PolynomialTerm;
            // Degrees must match exactly; then the base terms are compared.
            if (this.degree != pTerm.degree) { return false; }
            return this.term.Equals(pTerm.term);
        }

        public override ModelTerm Expand(
            bool expandCategorical, 
            bool allowRankDeficientEncoding)
        {
            // Worked trace for x**3: exp is x, prod becomes x*(x**2), and expanding that product
            // expands x**2 into x*x before crossing it with x.
            if (degree == 0) { return Constant; }
            ModelTerm exp = this.term.Expand(expandCategorical, allowRankDeficientEncoding);
            if (degree == 1) { return exp; }
            ModelTerm prod;
            if (degree == 2) { prod = new ProductTerm(exp, exp); }
            else
            {
                prod = new ProductTerm(exp, new PolynomialTerm(exp, degree - 1));
            }
            return prod.Expand(expandCategorical, allowRankDeficientEncoding);
        }

        /// <summary>
        /// Renders as base**degree, for example x**2, adding parentheses when the base needs them.
        /// </summary>
        public override string ToString()
        {
            string thisStr = this.term.ToString();
            if (this.term.NeedsParentheses)
            {
                thisStr = "(" + thisStr + ")";
            }
            return thisStr + "**" + this.degree;
        }
    }
}
