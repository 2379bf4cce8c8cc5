/*
 * Represents a model's intercept: a one-column term of kind Constant that carries only a display
 * name.
 */
using Extreme.DataAnalysis.Models;
using Extreme.Statistics;

namespace Extreme
{
    class ConstantTerm : ModelTerm
    {
        string key;

        internal ConstantTerm(string key = null)
        {
            // A null key takes the value DefaultInterceptName holds at construction; later changes
            // to that static field don't rename existing terms.
            if (key == null)
                key = DefaultInterceptName;
            this.key = key;
        }

        public override bool Equals(ModelTerm other)
        {
            // Any two constant terms are equal whatever their keys.
            return other != null && other.Kind == ModelTermKind.Constant;
        }

        public string Key
        {
            get { return key; }
        }

        public override int ColumnCount
        {
            get { return 1; }
        }

        public override ModelTermKind Kind
        {
            get { return ModelTermKind.Constant; }
        }

        public override string ToString()
        {
            // Yields "1" only if DefaultInterceptName was null when this term was built.
            return key ?? "1";
        }
    }
}
