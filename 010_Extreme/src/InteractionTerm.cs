/*
 * Models an interaction, or product, of several model terms. Its column count is the product of
 * its factors' column counts. Both its columns and its expansion are built as a Cartesian product:
 * a recursive walk fills one slot per factor in a shared buffer and emits an interaction each time
 * every slot is set. Equality ignores factor order. InteractWith merges two related terms that
 * share a single level-coded factor by swapping that factor for the term it wraps.
 */
using Extreme.DataAnalysis.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Statistics;

namespace Extreme
{
    class InteractionTerm : ModelTerm
    {
        ModelTerm[] terms;

        /// <summary>
        /// The params array itself is kept, and Terms and Children return this same array rather
        /// than a copy.
        /// </summary>
        internal InteractionTerm(params ModelTerm[] terms)
        {
            this.terms = terms;
        }

        public new IList<ModelTerm> Terms
        {
            get { return this.terms; }
        }

        public override bool IsBound
        {
            get { 
                // An empty factor list counts as bound, and a single unbound factor makes the
                // whole interaction unbound.
                for (int i = 0; i < this.terms.Length; i++) 
                { if (!this.terms[i].IsBound) { return false; } }
                return true;
            }
        }

        public override int ColumnCount
        {
            get 
            {
                // The count starts at 1 so the product works: factors with 3 and 2 columns give 6,
                // and no factors give 1.
                int c = 1;
                foreach (var term in terms)
                {
                    c *= term.ColumnCount;
                }
                return c;
            }
        }

        public override ModelTermKind Kind
        {
            get { return ModelTermKind.Interaction; }
        }
        
        public override bool Equals(ModelTerm other)
        {
            if (other == null || other.Kind != ModelTermKind.Interaction) { return false; }
            InteractionTerm st = other as InteractionTerm;
            if (this.terms.Length != st.terms.Length) { return false; }
            // Each bit marks a position in the other term that is already matched, so every factor
            // here needs its own occurrence there. For example, A:B against B:A matches A to
            // position 1 and B to position 0.
            ulong mask = 0;
            for (int i = 0; i < this.terms.Length; i++)
            {
                bool termFound = false;
                for (int j = 0; j < this.terms.Length; j++)
                {
                    ulong m = 1ul << j;
                    if ((mask & m) == 0)
                    {
                        if (this.terms[i].Equals(st.terms[j]))
                        {
                            mask |= m;
                            termFound = true;
                            break;
                        }
                    }
                }
                if (!termFound)
                {
                    return false;
                }
            }
            return true;
        }

        void ExpandRecursive(List<ModelTerm> termList, ModelTerm[] exp, ModelTerm[] st, int pointer)
        {
            // All slots are filled, so one combination is complete and becomes an interaction of
            // the buffer's current contents.
            if (pointer == this.terms.Length)
            {
                termList.Add(ModelTerm.Interaction(st));
                return;
            }

            ModelTerm primitiveTerm = exp[pointer];
            ModelTermCollection collectionTerm = primitiveTerm as ModelTermCollection;
            // A factor that did not expand into a collection keeps its single value. Otherwise
            // each member of the collection is tried in turn, so A expanding to {a1, a2} with a
            // plain B yields a1:B and a2:B.
            if (collectionTerm == null)
            {
                st[pointer] = primitiveTerm;
                ExpandRecursive(termList, exp, st, pointer + 1);
                return;
            }

            foreach (var lit in collectionTerm)
            {
                st[pointer] = lit;
                ExpandRecursive(termList, exp, st, pointer + 1);
            }
        }

        public override ModelTerm Expand(bool expandCategorical, bool allowRankDeficientEncoding)
        {
            ModelTerm[] termArray =
                (from primitiveterm in this.terms
                select primitiveterm.Expand(expandCategorical, allowRankDeficientEncoding)).ToArray();

            List<ModelTerm> list = new List<ModelTerm>();
            ModelTerm[] processedTerms = new ModelTerm[this.terms.Length];
            this.ExpandRecursive(list, termArray, processedTerms, 0);

            // When nothing split and the single result equals this term, this instance is returned
            // in place of the rebuilt copy.
            if (list.Count == 1)
            {
                if (this.Equals(list[0]))
                {
                    return this;
                }
                return list[0];
            }
            return new ModelTermCollection(list.ToArray(), false);
        }

        void ExpandColumnsRecursive(List<ModelTerm> termList, ModelTerm[] st, int pointer)
        {
            if (pointer == this.terms.Length)
            {
                termList.Add(ModelTerm.Interaction(st));
                return;
            }

            // Here the factors' own Columns are walked, giving one interaction per combination of
            // factor columns, with the last factor varying fastest.
            ModelTerm primitiveTerm = this.terms[pointer];
            foreach (var c in primitiveTerm.Columns)
            {
                st[pointer] = c;
                ExpandColumnsRecursive(termList, st, pointer + 1);
            }
        }

        public override IEnumerable<ModelTerm> Columns
        {
            get
            {
                // The whole list is built eagerly on every read of the property.
                List<ModelTerm> list = new List<ModelTerm>();
                ModelTerm[] processedTerms = new ModelTerm[this.terms.Length];
                this.ExpandColumnsRecursive(list, processedTerms, 0);
                return list;
            }
        }

        public override string ToString()
        {
            string s = string.Empty;
            string asterisk = string.Empty;
            foreach (ModelTerm term in this.terms)
            {
                string trm = term.ToString();
                // Factors of kind Union are wrapped in parentheses, and factors are joined with
                // ':', with no separator before the first.
                if (term.Kind == ModelTermKind.Union)
                {
                    trm = "(" + trm + ")";
                }
                s = s + asterisk + trm;
                asterisk = ":";
            }
            return s;
        }

        internal bool InteractWith(ModelTerm other, out ModelTerm uniTerm)
        {
            uniTerm = null;
            // Against a non-interaction, only the first two factors are examined. When one of them
            // equals other and the remaining one is level-coded, the result interacts other with
            // the term that the level-coded factor wraps, keeping this term's factor order.
            if (other.Kind != ModelTermKind.Interaction)
            {
                if (this.terms[0].Equals(other))
                {
                    LevelCoded lenc = this.terms[1] as LevelCoded;
                    if (lenc != null)
                    {
                        uniTerm =
                            ModelTerm.Interaction(
                                other, lenc.Term);
                        return true;
                    }
                }
                else if (this.terms[1].Equals(other))
                {
                    LevelCoded lenc = this.terms[0] as LevelCoded;
                    if (lenc != null)
                    {
                        uniTerm =
                            ModelTerm.Interaction(
                                lenc.Term, other);
                        return true;
                    }
                }
                return false;
            }
            else
            {
                InteractionTerm term = other as InteractionTerm;
                // Intersect uses the default equality comparer for ModelTerm and yields distinct
                // elements. A merge happens only when exactly one factor is shared and that factor
                // is level-coded.
                var commonTerms = this.terms.Intersect(term.terms).ToArray();
                if (commonTerms.Length == 1)
                {
                    LevelCoded encodedTerm = commonTerms[0] as LevelCoded;
                    if (encodedTerm != null)
                    {
                        // Cloning leaves this term's array untouched. The first slot that is == to
                        // the shared factor receives the wrapped term, and a new interaction is
                        // built from the copy.
                        ModelTerm[] arguments = (ModelTerm[])this.terms.Clone();
                        for (int i = 0; i < arguments.Length; i++)
                        {
                            if (arguments[i] == commonTerms[0])
                            {
                                arguments[i] = encodedTerm.Term;
                                uniTerm = new InteractionTerm(arguments);
                                return true;
                            }
                        }
                    }
                }
            }
            // uniTerm stays null whenever false is returned.
            return false;
        }

        public override IList<ModelTerm> Children
        {
            get
            {
                return this.terms;
            }
        }
    }
}
