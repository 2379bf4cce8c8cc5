/*
 * Wraps a CategoricalVariable to present it with one column fewer than it has levels.
 * CategoricalVariable.Expand uses it when rank-deficient encoding is allowed, and
 * InteractionTerm.InteractWith unwraps it.
 */
using Indicator = Extreme.IndicatorTerm;
using Extreme.DataAnalysis.Models;
using System;
using System.Collections.Generic;
using Extreme.Statistics;
using Extreme.DataAnalysis;

namespace Extreme
{
    class LevelCoded : ModelTerm
    {
        CategoricalVariable levelTerm;

        public LevelCoded(CategoricalVariable levelTerm)
        {
            this.levelTerm = levelTerm;
        }

        public new CategoricalVariable Term
        {
            get { return this.levelTerm; }
        }

        public override int ColumnCount
        {
            get { return Term.LevelCodes.Count - 1; }
        }

        /// <summary>
        /// Indicator indices are encoded as -1 - i, so 3 levels give columns -1 and -2.
        /// </summary>
        public override IEnumerable<ModelTerm> Columns
        {
            get { 
                for (int i = 0; i < Term.LevelCodes.Length - 1; i++) 
                { yield return new Indicator(Term, -1 - i); } }
        }

        public override ModelTermKind Kind
        {
            get { return ModelTermKind.Categorical; }
        }

        /// <summary>
        /// Equal when the wrapped variables are equal, which for CategoricalVariable means the same
        /// name.
        /// </summary>
        public override bool Equals(ModelTerm other)
        {
            LevelCoded term = other as LevelCoded;
            if (term == null) { return false; }
            return term.levelTerm.Equals(this.levelTerm);
        }

        /// <summary>
        /// Shown as the variable name followed by "-".
        /// </summary>
        public override string ToString()
        {
            return Term.ToString() + "-";
        }
    }
}
