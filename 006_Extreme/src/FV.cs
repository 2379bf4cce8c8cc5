/*
 * One indicator column for a single level of the factor JV. The sign of the stored level picks
 * between the factor's full-rank and reduced-rank encodings. That choice drives the encoded index,
 * the printed label and equality.
 */
using System;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;

namespace Extreme
{
    class FV : ModelTerm
    {
        JV m_fv;


        /// <summary>
        /// A non-negative value indexes the full-rank encoding directly. A negative value v stands
        /// for reduced-rank level -1 - v, so -1 maps to 0 and -3 maps to 2.
        /// </summary>
        int m_level;

        public FV(JV fv, int level)
        {
            m_fv = fv; m_level = level;
        }

        public JV Factor => m_fv;

        public Index<double> Encoded
        {
            get
            {
                if (m_level < 0)
                {
                    return m_fv.GB.GetReducedRankEncoding(-1 - m_level);
                }
                else
                {
                    return m_fv.GB.GetFullRankEncoding(m_level);
                }
            }
        }

        /// <summary>
        /// This uses the same level mapping as Encoded, with the element type chosen by the caller.
        /// </summary>
        public Index<T> Encoding<T>()
        {
            if (m_level < 0)
            {
                return m_fv.GB.GetReducedRankEncoding<T>(-1 - m_level);
            }
            else
            {
                return m_fv.GB.GetFullRankEncoding<T>(m_level);
            }
        }

        public override ModelTermKind Kind => ModelTermKind.Indicator;

        public override int ColumnCount => 1;

        public override string ToString()
        {
            string levelString;
            if (m_level < 0)
            {
                levelString = m_fv.GB.GetLevelString(-1 - m_level, false);
            }
            else
            {
                levelString = m_fv.GB.GetLevelString(m_level, true);
            }
            return m_fv.ToString() + "(" + levelString + ")";
        }

        /// <summary>
        /// Two indicators are equal when their stored levels match, including the sign and
        /// therefore the encoding rank, and their factors are equal.
        /// </summary>
        public override bool Equals(ModelTerm other)
        {
            if (other == null || other.Kind != ModelTermKind.Indicator) return false;
            var otherFV = other as FV;
            if (m_level == otherFV.m_level)
            {
                return m_fv.Equals(otherFV.m_fv);
            }
            return false;
        }
    }
}
