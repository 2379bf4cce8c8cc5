/*
 * Models an interaction of several factors, displayed as "a:b:c". Expand and Columns both build a
 * cartesian product by recursing over the factor index. Each level fills one slot of a shared
 * buffer, and each complete combination is passed to Interaction. Expand draws its choices from
 * each factor's expansion, and Columns from each factor's Columns. Equality ignores factor order
 * but respects repeated factors. TrySimplify builds a replacement term from the GB of an HV factor
 * and leaves this instance unchanged.
 */
using Extreme.DataAnalysis.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Extreme
{
    internal class InteractionTerm : ModelTerm
    {
        ModelTerm[] factors;

        internal InteractionTerm(params ModelTerm[] factors)
        {
            this.factors = factors;
        }

        public IList<ModelTerm> Factors => factors;

        /// <summary>
        /// True only when every factor is bound. An interaction with no factors counts as bound.
        /// </summary>
        public override bool IsBound
        {
            get
            {
                for (int i = 0; i < factors.Length; i++)
                {
                    if (!factors[i].IsBound)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets the number of columns in this term.
        /// </summary>
        public override int ColumnCount
        {
            // The product of the factors' column counts. For example, factors with 2 and 3 columns
            // give 6, and no factors give 1.
            get
            {
                int count = 1;
                foreach (ModelTerm child in factors)
                    count *= child.ColumnCount;
                return count;
            }
        }

        public override ModelTermKind Kind => ModelTermKind.Interaction;

        public override bool Equals(ModelTerm other)
        {
            if (other == null || other.Kind != ModelTermKind.Interaction)
                return false;

            var otherInteraction = (InteractionTerm)other;
            if (factors.Length != otherInteraction.factors.Length)
                return false;

            // Bit j marks that the other term's factor j is already paired, so each factor is
            // matched at most once. Thus a:b equals b:a, but a:a does not equal a:b, because the
            // second a finds slot 0 already used and b unequal.
            ulong matched = 0;
            for (int i = 0; i < factors.Length; i++)
            {
                bool found = false;
                for (int j = 0; j < factors.Length; j++)
                {
                    ulong bit = (ulong)1 << j;
                    if ((matched & bit) == 0)
                    {
                        if (factors[i].Equals(otherInteraction.factors[j]))
                        {
                            matched |= bit;
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Depth-first walk: index is the factor being chosen, and current holds the choices made
        /// for earlier factors. A factor that expanded to a ModelTermCollection branches once per
        /// item, while any other term fills its slot directly.
        /// </summary>
        void ExpandCombinations(List<ModelTerm> results, ModelTerm[] expandedFactors, ModelTerm[] current, int index)
        {
            if (index == factors.Length)
            {
                results.Add(Interaction(current));
                return;
            }

            ModelTerm factor = expandedFactors[index];
            var collection = factor as ModelTermCollection;
            if (collection == null)
            {
                current[index] = factor;
                ExpandCombinations(results, expandedFactors, current, index + 1);
                return;
            }

            foreach (var item in collection)
            {
                ModelTerm term = item;
                current[index] = term;
                ExpandCombinations(results, expandedFactors, current, index + 1);
            }
        }

        public override ModelTerm Expand(bool expandCategorical, bool allowRankDeficientEncoding)
        {
            // Example: a factor a and a factor expanding to the collection b, c produce a:b and
            // then a:c.
            var expandArgs = factors.Select(t => t.Expand(expandCategorical, allowRankDeficientEncoding)).ToArray();

            var terms = new List<ModelTerm>();
            ExpandCombinations(terms, expandArgs, new ModelTerm[factors.Length], 0);

            // With one combination, this instance is returned when it is equal to the result, so
            // an unchanged term keeps its identity.
            if (terms.Count == 1)
            {
                if (Equals(terms[0]))
                {
                    return this;
                }
                return terms[0];
            }

            return new ModelTermCollection(terms.ToArray(), false);
        }

        /// <summary>
        /// Returns the list of encoded columns in a categorical term.
        /// </summary>
        public override IEnumerable<ModelTerm> Columns
        {
            get
            {
                var terms = new List<ModelTerm>();
                CollectColumns(terms, new ModelTerm[factors.Length], 0);
                return terms;
            }
        }

        /// <summary>
        /// Same recursion as ExpandCombinations, but over each factor's Columns, with the last
        /// factor varying fastest. Any factor with no columns yields no results at all.
        /// </summary>
        void CollectColumns(List<ModelTerm> results, ModelTerm[] current, int index)
        {
            if (index == factors.Length)
            {
                results.Add(Interaction(current));
                return;
            }

            foreach (var column in factors[index].Columns)
            {
                ModelTerm term = column;
                current[index] = term;
                CollectColumns(results, current, index + 1);
            }
        }

        public override string ToString()
        {
            string result = string.Empty;
            string separator = string.Empty;

            foreach (ModelTerm factor in factors)
            {
                string text = factor.ToString();
                if (factor.Kind == ModelTermKind.Union)
                {
                    text = "(" + text + ")";
                }

                result = result + separator + text;
                separator = ":";
            }
            return result;
        }

        /// <summary>
        /// The non-interaction branch reads factors[0] and factors[1], so it needs at least two
        /// factors and examines only those two.
        /// </summary>
        internal bool TrySimplify(ModelTerm term, out ModelTerm simplified)
        {
            simplified = null;

            if (term.Kind != ModelTermKind.Interaction)
            {
                // If the first factor matches but the second is not an HV, the second factor is
                // not tried and the method returns false.
                if (factors[0].Equals(term))
                {
                    if (factors[1] is HV first)
                    {
                        simplified = Interaction(term, first.GB);
                        return true;
                    }
                }
                else if (factors[1].Equals(term))
                {
                    if (factors[0] is HV second)
                    {
                        simplified = Interaction(second.GB, term);
                        return true;
                    }
                }
            }
            else
            {
                var otherInteraction = term as InteractionTerm;

                // Succeeds only when WE.O returns exactly one element and that element is an HV.
                // The clone leaves this instance's factors untouched.
                var common = WE.O(factors, otherInteraction.factors);
                if (common.Length == 1 && common[0] is HV commonTerm)
                {
                    var copy = (ModelTerm[])factors.Clone();
                    for (int i = 0; i < copy.Length; i++)
                    {
                        // Matching is by reference. If the returned element is not the same object
                        // held in this term's factors, no slot is replaced and the method returns
                        // false.
                        if (ReferenceEquals(copy[i], common[0]))
                        {
                            copy[i] = commonTerm.GB;
                            simplified = new InteractionTerm(copy);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public override IList<ModelTerm> Children => factors;

    }

}
