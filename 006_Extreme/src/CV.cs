/*
 * A model term for the intercept: one column, kind Constant, labelled with the given name or with
 * DefaultInterceptName when null is passed.
 */
using Extreme.DataAnalysis.Models;

namespace Extreme
{
    class CV : ModelTerm
    {
        string m_interceptName;

        internal CV(string interceptName = null)
        {
            if (interceptName == null)
            {
                interceptName = DefaultInterceptName;
            }

            this.m_interceptName = interceptName;
        }

        public override bool Equals(ModelTerm other)
        {
            // The intercept name is ignored here, so intercepts with different names compare
            // equal.
            return other.Kind == ModelTermKind.Constant;
        }

        public string InterceptName => this.m_interceptName;

        public override int ColumnCount => 1;

        public override ModelTermKind Kind => ModelTermKind.Constant;

        public override string ToString()
        {
            // The fallback to "1" applies only when DefaultInterceptName is itself null.
            return this.m_interceptName ?? "1";
        }
    }
}
