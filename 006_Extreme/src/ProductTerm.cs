/*
 * Represents the full crossing "left*right". Expand returns both expanded operands plus the
 * interaction of every pairing of their items. An operand that expanded to a union contributes
 * each of its items to the pairing; any other operand contributes itself. Equality is commutative,
 * and the term is bound only when both operands are bound.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Extreme.DataAnalysis.Models;
namespace Extreme
{
    internal class ProductTerm: ModelTerm
    {
        ModelTerm left;
        ModelTerm right;

        public ProductTerm(ModelTerm left, ModelTerm right)
        {
            this.left = left;
            this.right = right;
        }

        public ModelTerm Left => left;

        public ModelTerm Right => right;

        public override ModelTermKind Kind => ModelTermKind.Product;

        public override bool IsBound =>
            left.IsBound && right.IsBound;

        /// <summary>
        /// a*b equals b*a, because the crosswise comparison is tried when the straight one fails.
        /// </summary>
        public override bool Equals(ModelTerm other)
        {
            if (other == null || other.Kind != ModelTermKind.Product)
                return false;

            var otherProduct = (ProductTerm)other;
            if (!(left.Equals(otherProduct.left) && right.Equals(otherProduct.right)))
            {
                if (left.Equals(otherProduct.right))
                    return right.Equals(otherProduct.left);

                return false;
            }

            return true;
        }

        public override ModelTerm Expand(bool expandCategorical, bool allowRankDeficientEncoding)
        {
            ModelTerm expandedLeft = left.Expand(expandCategorical, allowRankDeficientEncoding);
            ModelTerm expandedRight = right.Expand(expandCategorical, allowRankDeficientEncoding);

            // The expanded operands are added unchanged, before the interactions. For example, a*b
            // gives a, b, a:b. A left side expanding to a union of a and b, crossed with c, gives
            // that union, c, a:c, b:c.
            var terms = new ModelTermCollection(4);
            terms.Add(expandedLeft);
            terms.Add(expandedRight);

            if (expandedLeft.Kind == ModelTermKind.Union)
            {
                var leftTerms = expandedLeft as ModelTermCollection;
                if (expandedRight.Kind == ModelTermKind.Union)
                {
                    var rightTerms = expandedRight as ModelTermCollection;
                    // The nested loops put interactions in left-major order: left items a, b and
                    // right items c, d give a:c, a:d, b:c, b:d.
                    for (int i = 0; i < leftTerms.Count; i++)
                    {
                        ModelTerm leftTerm = leftTerms[i];
                        for (int j = 0; j < rightTerms.Count; j++)
                        {
                            ModelTerm rightTerm = rightTerms[j];
                            terms.Add(Interaction(leftTerm, rightTerm));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < leftTerms.Count; i++)
                    {
                        terms.Add(Interaction(leftTerms[i], expandedRight));
                    }
                }
            }
            else if (expandedRight.Kind == ModelTermKind.Union)
            {
                var rightTerms = expandedRight as ModelTermCollection;
                for (int j = 0; j < rightTerms.Count; j++)
                {
                    terms.Add(Interaction(expandedLeft, rightTerms[j]));
                }
            }
            else
            {
                terms.Add(Interaction(expandedLeft, expandedRight));
            }

            return terms;
        }

        /// <summary>
        /// Union operands are wrapped in parentheses and joined by "*" without spaces, unlike the
        /// spaced " - " used by DifferenceTerm.
        /// </summary>
        public override string ToString()
        {
            string text = left.ToString();
            if (left.Kind == ModelTermKind.Union)
            {
                text = "(" + text + ")";
            }

            string leftText = text;

            text = right.ToString();

            if (right.Kind == ModelTermKind.Union)
            {
                text = "(" + text + ")";
            }

            return leftText + "*" + text;
        }
    }
}
