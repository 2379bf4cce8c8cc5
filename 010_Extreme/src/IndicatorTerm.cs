/*
 * Stands for one level of a categorical variable as a single numerical column taken from the
 * parent's encoding. Equality is inherited from ModelTerm, so two indicators for the same level
 * are equal only when they are the same object.
 */
using CategoricalTerm = Extreme.CategoricalVariable;
using Extreme.DataAnalysis.Models;
using Extreme.Statistics;
using System;
using System.Linq;
using System.Text;

namespace Extreme
{
    class IndicatorTerm : ModelTerm
    {
        CategoricalTerm parent;
        /// <summary>
        /// The sign picks the encoding: a value of zero or more is a full-rank level, and a
        /// negative value v is reduced-rank level -1 - v, so -1 means level 0 and -3 means level 2.
        /// </summary>
        int categoryIndex;

        internal IndicatorTerm(CategoricalTerm parent, int categoryIndex)
        {
            this.parent = parent;
            this.categoryIndex = categoryIndex;
        }

        internal CategoricalTerm Parent
        {
            get { return parent; }
        }

        internal Extreme.DataAnalysis.Index<double> Indicator
        {
            get
            {
                if (categoryIndex < 0)
                    return parent.Encoding.GetReducedRankEncoding(-1 - categoryIndex);

                return parent.Encoding.GetFullRankEncoding(categoryIndex);
            }
        }

        public override ModelTermKind Kind
        {
            get { return ModelTermKind.Indicator; }
        }

        public override int ColumnCount
        {
            get { return 1; }
        }

        public override string ToString()
        {
            string levelString;
            // The same sign rule is applied here, passing true for full-rank levels and false for
            // reduced-rank ones.
            if (categoryIndex < 0)
                levelString = parent.Encoding.GetLevelString(-1 - categoryIndex, false);
            else
                levelString = parent.Encoding.GetLevelString(categoryIndex, true);

            // The parent's name is followed by the level in parentheses.
            return parent.ToString() + "(" + levelString + ")";
        }
    }
}
