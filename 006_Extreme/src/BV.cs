/*
 * A model term for dropping the intercept: it adds no columns and prints as 0.
 */
using Extreme.DataAnalysis.Models;

namespace Extreme
{
    class BV : ModelTerm
    {
        public BV() : base()
        {
        }

        public override bool Equals(ModelTerm other)
        {
            // Equality is by kind alone, so every NoConstant term is equal to this one.
            return other.Kind == ModelTermKind.NoConstant;
        }

        public override int ColumnCount => 0;

        public override ModelTermKind Kind => ModelTermKind.NoConstant;

        public override string ToString()
        {
            return "0";
        }
    }
}
