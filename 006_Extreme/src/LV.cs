/*
 * A model formula that pairs a left-hand term with a right-hand term and prints them as lhs ~ rhs.
 * It is bound only when both sides are bound. It equals another formula when both sides match in
 * order.
 */
using Extreme.DataAnalysis.Models;
using System;

namespace Extreme
{
    class LV : ModelTerm
    {
        ModelTerm m_lhs;

        ModelTerm m_rhs;

        internal LV(ModelTerm lhs, ModelTerm rhs)
        {
            m_lhs = lhs; m_rhs = rhs;
        }

        public override ModelTermKind Kind => ModelTermKind.Model;

        public override bool IsBound => m_lhs.IsBound && m_rhs.IsBound;

        public override bool Equals(ModelTerm other)
        {   
            if (other == null || other.Kind != ModelTermKind.Model) return false;
            var otherLV = other as LV;
            if (m_lhs.Equals(otherLV.m_lhs))
            {
                return m_rhs.Equals(otherLV.m_rhs);
            }
            return false;
        }

        public override ModelTerm Expand(bool expandCategorical, bool allowRankDeficientEncoding)
        {
            // The left side ignores the caller's flags and is always expanded with both flags
            // false. Only the right side receives the caller's settings.
            var lhs = m_lhs.Expand(false, false);
            var rhs = m_rhs.Expand(expandCategorical, allowRankDeficientEncoding);
            // When expansion leaves both sides equal to the originals, this same instance is
            // returned instead of a new formula.
            if (lhs.Equals(m_lhs) && rhs.Equals(m_rhs))
            {
                return this;
            }
            return new LV(lhs, rhs);
        }

        public override string ToString()
        {
            return m_lhs.ToString() + " ~ " + m_rhs.ToString();
        }
    }
}
