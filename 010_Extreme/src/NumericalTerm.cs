/*
 * Represents a numerical variable as one column, identified and displayed by its key.
 */
using Extreme.DataAnalysis.Models;
using Extreme.Statistics;

namespace Extreme
{
    class NumericalTerm : ModelTerm
    {
        string key;

        internal NumericalTerm(string key)
        {
            this.key = key;
        }

        public string Key { get { return key; } }

        public override int ColumnCount { get { return 1; } }

        public override ModelTermKind Kind { get { return ModelTermKind.Numerical; } }

        public override bool Equals(ModelTerm other)
        {
            // Checking the kind first makes null and terms of any other kind unequal, before the
            // keys are compared.
            if (other == null || other.Kind != ModelTermKind.Numerical)
                return false;

            var numerical = other as NumericalTerm;
            // Keys match only if they are equal as strings, which is case-sensitive.
            return numerical.Key == key;
        }

        public override string ToString()
        {
            return key;
        }
    }
}
