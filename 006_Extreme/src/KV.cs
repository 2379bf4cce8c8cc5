/*
 * A polynomial term that raises a base term to an integer power. It is bound exactly when its base
 * is. Two powers are equal when their exponents and bases match. Expand turns the power into
 * nested product terms, and ProductTerm expands those further.
 */
using System;
using Extreme.DataAnalysis.Models;

namespace Extreme
{
    class KV : ModelTerm
    {
        ModelTerm m_s;

        int m_exponent;

        internal KV(ModelTerm s, int exponent)
        {
            m_s = s; m_exponent = exponent;
        }

        public override ModelTermKind Kind => ModelTermKind.Polynomial;

        public override bool IsBound => m_s.IsBound;

        public override bool Equals(ModelTerm other)
        {
            if (other == null || other.Kind != ModelTermKind.Polynomial) return false;
            var otherKV = other as KV;
            if (m_exponent == otherKV.m_exponent)
            {
                return m_s.Equals(otherKV.m_s);
            }
            return false;
        }

        /// <summary>
        /// Powers expand by repeated products: x**3 becomes ProductTerm(x, KV(x, 2)), and the inner power
        /// expands in turn. Exponent 0 gives the intercept, and 1 gives the expanded base.
        /// </summary>
        public override ModelTerm Expand(bool expandCategorical, bool allowRankDeficientEncoding)
        {
            if (m_exponent == 0) return ModelTerm.Constant;
            // The base is expanded once before the power is split, so every product factor shares
            // the already expanded base.
            var expr = m_s.Expand(expandCategorical, allowRankDeficientEncoding);
            if (m_exponent == 1) return expr;
            // For exponent 2 the expanded base fills both factor slots, so no inner power term is
            // created.
            return (new ProductTerm(expr,
                m_exponent == 2 ? expr : new KV(expr, m_exponent - 1)))
                .Expand(
                    expandCategorical,
                    allowRankDeficientEncoding);
        }


        public override string ToString()
        {
            var baseString = m_s.ToString();
            // Only a base that reports NeedsParentheses is wrapped, giving (base)**3 rather than
            // base**3.
            if (m_s.NeedsParentheses) baseString = "(" + baseString + ")";
            return baseString + "**" + m_exponent.ToString();
        }

    }
}
