/*
 * Models a named categorical variable as a model term that carries level codes and an encoding.
 * The variable reports one column per level and yields an indicator term for each level index. A
 * level-coded wrapper is built on first request and reused. Expand places either that wrapper or
 * the variable itself in a collection when categorical expansion is requested. Equality and the
 * printed form rest on the name alone.
 */
using Indicator = Extreme.IndicatorTerm;
using Extreme.DataAnalysis.Models;
using System.Collections.Generic;
using System.Text;
using Extreme.Statistics;
using Extreme.DataAnalysis;

namespace Extreme
{
    class CategoricalVariable : ModelTerm
    {
        string name;
        CategoricalEncoding encoding;
        IIndex levelCodes;
        LevelCoded levelEncodedTerm;

        internal CategoricalVariable(string name, IIndex levelCodes, CategoricalEncoding encoding)
        {
            this.levelCodes = levelCodes;
            // A null encoding falls back to CategoricalEncoding.Dummy over the same level codes
            // with argument 0.
            this.encoding = encoding ?? CategoricalEncoding.Dummy(levelCodes, 0);
            this.name = name;
        }

        public LevelCoded LevelEncodedTerm
        {
            get 
            {
                // The wrapper is built on first access and cached, so every later read returns the
                // same LevelCoded instance.
                if (this.levelEncodedTerm == null)
                {
                    this.levelEncodedTerm = new LevelCoded(this);
                }

                return this.levelEncodedTerm;
            }
        }

        public new string Name
        {
            get { return this.name; }
        }

        public new IIndex LevelCodes
        {
            get { return this.levelCodes; }
        }

        public new CategoricalEncoding Encoding
        {
            get { return this.encoding; }
        }

        public override int ColumnCount
        {
            // One column per level, as Columns yields. With 3 levels it is 3.
            get { return this.levelCodes.Count; }
        }

        public override IEnumerable<ModelTerm> Columns
        {
            get 
            {
                // This yields an indicator for every level, as many as ColumnCount reports.
                for (int i = 0; i < this.levelCodes.Length; i++)
                {
                    yield return new Indicator(this, i);
                }
            }
        }

        public override ModelTermKind Kind
        {
            get { return ModelTermKind.Categorical; }
        }

        /// <summary>
        /// Only names are compared: two variables with equal names but different level codes or
        /// encodings are equal, and a term of any other type gives false.
        /// </summary>
        public override bool Equals(ModelTerm other)
        {
            CategoricalVariable term = other as CategoricalVariable;
            if (term == null) { return false; }
            return term.name == this.name;
        }

        public override ModelTerm Expand(
            bool expandCategorical, 
            bool allowRankDeficientEncoding = false)
        {
            if (expandCategorical)
            {
                if (allowRankDeficientEncoding)
                {
                    // The level-coded wrapper is used only when rank-deficient encoding is
                    // allowed.
                    return new ModelTermCollection(this.LevelEncodedTerm, true);
                }
                return new ModelTermCollection(this, true);
            }
            // With expansion off, the variable stands for itself unchanged.
            return this;
        }

        /// <summary>
        /// InteractionTerm.ToString uses this text, so an interaction prints as variable names
        /// joined by ':'.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
