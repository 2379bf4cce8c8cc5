/*
 * Represents the removal of one model term from another, written "left - right". Expand expands
 * both operands, then deletes from the left side's term collection every term of the right side; a
 * right term that never appears on the left is ignored. The term is bound only when both operands
 * are bound. Equality compares left with left and right with right, so operand order matters.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Extreme.DataAnalysis.Models;

namespace Extreme
{
    internal class DifferenceTerm: ModelTerm
    {
        ModelTerm left;
        ModelTerm right;

        internal DifferenceTerm(ModelTerm left, ModelTerm right)
        {
            this.left = left;
            this.right = right;
        }

        public override ModelTermKind Kind => ModelTermKind.Difference;

        public override bool IsBound => left.IsBound && right.IsBound;

        /// <summary>
        /// Order-sensitive, unlike ProductTerm: this equals another difference only when both lefts
        /// are equal and both rights are equal.
        /// </summary>
        public override bool Equals(ModelTerm other)
        {
            if (other == null || other.Kind != ModelTermKind.Difference)
                return false;

            var otherDifference = (DifferenceTerm)other;

            return left.Equals(otherDifference.left) && right.Equals(otherDifference.right);
        }

        private static void RemoveIfPresent(ModelTermCollection collection, ModelTerm term)
        {
            if (collection.Contains(term))
                collection.Remove(term);
        }

        public override ModelTerm Expand(bool expandCategorical, bool allowRankDeficientEncoding)
        {
            ModelTerm expandedLeft = left.Expand(expandCategorical, allowRankDeficientEncoding);
            ModelTerm expandedRight = right.Expand(expandCategorical, allowRankDeficientEncoding);

            var terms = expandedLeft.AsCollection();

            // A union on the right is removed item by item. For example, a left side expanding to
            // a, b, a:b and a right side expanding to b, a:b leave only a.
            if (expandedRight.Kind == ModelTermKind.Union)
            {
                var removed = expandedRight as ModelTermCollection;
                foreach (ModelTerm term in removed)
                {
                    RemoveIfPresent(terms, term);
                }
            }
            else
            {
                RemoveIfPresent(terms, expandedRight);
            }

            // A single remaining term is returned on its own rather than as a one-item collection.
            if (terms.Count == 1)
            {
                return terms[0];
            }

            return terms;
        }

        public override string ToString()
        {
            string leftText = left.ToString();
            if (left.NeedsParentheses)
            {
                leftText = "(" + leftText + ")";
            }

            string rightText = right.ToString();
            if (right.NeedsParentheses)
            {
                rightText = "(" + rightText + ")";
            }

            return leftText + " - " + rightText;
        }
    }
}
