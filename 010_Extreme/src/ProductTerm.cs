/*
 * Represents the full crossing a*b of two terms. Expand expands both sides and returns a
 * collection of the constant, each side, and every pairwise interaction between their members.
 * Equals accepts either operand order. ToString parenthesizes union operands.
 */
using System;
using System.Linq;
using Extreme.Statistics;

namespace Extreme
{
    class ProductTerm : ModelTerm
    {
        ModelTerm left;
        ModelTerm right;

        public ProductTerm(ModelTerm l, ModelTerm r)
        {
            this.left = l;
            this.right = r;
        }

        public override ModelTermKind Kind
        {
            get { return ModelTermKind.Product; }
        }

        public override bool IsBound
        {
            get { return this.left.IsBound && this.right.IsBound; }
        }

        public override bool Equals(ModelTerm other)
        {
            if (other == null || other.Kind != ModelTermKind.Product) { return false; }
            ProductTerm pr = other as ProductTerm;
            // Operand order does not matter: a*b equals b*a.
            if (this.left.Equals(pr.left) && this.right.Equals(pr.right)) { return true; }
            if (this.left.Equals(pr.right) && this.right.Equals(pr.left))
            {
                return true;
            }
            return false;
        }

        public override ModelTerm Expand(
            bool expandCategorical, 
            bool allowRankDeficientEncoding)
        {
            ModelTerm l = this.left.Expand(
                expandCategorical, allowRankDeficientEncoding);
            ModelTerm r = this.right.Expand(
                expandCategorical, allowRankDeficientEncoding);
            // The collection always starts with the constant term and both expanded operands,
            // before any interactions are added.
            ModelTermCollection c = new ModelTermCollection(4);
            c.Add(ModelTerm.Constant);
            c.Add(l);
            c.Add(r);
            // Unions on both sides give every left-right pair: (a+b)*(c+d) adds a:c, a:d, b:c and
            // b:d.
            if (l.Kind == ModelTermKind.Union)
            {
                ModelTermCollection lmc = l as ModelTermCollection;
                if (r.Kind == ModelTermKind.Union)
                {
                    ModelTermCollection rmc = r as ModelTermCollection;
                    for (int i = 0; i < lmc.Count; i++)
                    {
                        ModelTerm ii = lmc[i];
                        for (int j = 0; j < rmc.Count; j++)
                        {
                            ModelTerm jj = rmc[j];
                            c.Add(ModelTerm.Interaction(ii, jj));
                        }
                    }
                }
                else
                {
                    // Only the left side is a union, so each of its members is interacted with the
                    // single right term.
                    for (int i = 0; i < lmc.Count; i++)
                    {
                        c.Add(ModelTerm.Interaction(lmc[i], r));
                    }
                }
            }
            else if (r.Kind == ModelTermKind.Union)
            {
                ModelTermCollection rmc = r as ModelTermCollection;
                for (int j = 0; j < rmc.Count; j++)
                {
                    c.Add(ModelTerm.Interaction(l, rmc[j]));
                }
            }
            else
            {
                // Neither side is a union, so a single interaction l:r is added.
                c.Add(ModelTerm.Interaction(l, r));
            }
            return c;
        }

        /// <summary>
        /// Joins the operands with "*", wrapping union operands in parentheses, e.g. (a+b)*c.
        /// </summary>
        public override string ToString()
        {
            string leftStr = this.left.ToString();
            if (this.left.Kind == ModelTermKind.Union)
            {
                leftStr = "(" + leftStr + ")";
            }
            string thisStr = leftStr;
            leftStr = this.right.ToString();
            if (this.right.Kind == ModelTermKind.Union)
            {
                leftStr = "(" + leftStr + ")";
            }
            return thisStr + "*" + leftStr;
        }
    }
}
