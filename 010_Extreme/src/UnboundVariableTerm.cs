/*
 * Names a variable whose type is not yet known. IsBound is false, and because ColumnCount is
 * inherited, reading it throws NotSupportedException.
 */
using Extreme.DataAnalysis.Models;
using Extreme.Statistics;

namespace Extreme
{
    class UnboundVariableTerm : ModelTerm
    {
        string key;

        internal UnboundVariableTerm(string key)
        {
            this.key = key;
        }

        public string Key
        {
            get { return key; }
        }

        public override ModelTermKind Kind
        {
            get { return ModelTermKind.Variable; }
        }
        public override bool IsBound
        {
            get { return false; }
        }
    }
}
