using System;
using System.Globalization;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics
{
    /// <summary>
    /// A row of an analysis of variance table for a source of variation the model explains: its F statistic is its
    /// mean square over that of the error row, and its p-value the upper tail probability of that statistic in the F
    /// distribution with the two rows' degrees of freedom.
    /// </summary>
    public class AnovaModelRow : AnovaRow
    {
        AnovaRow errorRow;

        internal AnovaModelRow(string caption, double degreesOfFreedom, double sumOfSquares, AnovaRow errorRow)
            : base(caption, degreesOfFreedom, sumOfSquares, AnovaRowType.Model)
        {
            this.errorRow = errorRow;
        }

        public double FStatistic => MeanSquare / errorRow.MeanSquare;

        public double PValue => new FDistribution(DegreesOfFreedom, errorRow.DegreesOfFreedom).SurvivorDistributionFunction(FStatistic);

        internal void ScaleSumOfSquares(double scale, AnovaRow errorRow)
        {
            ScaleSumOfSquares(scale);
            this.errorRow = errorRow;
        }

        public override string ToString()
        {
            return base.ToString() + string.Format(CultureInfo.CurrentCulture, " {0,8:F2} {1,8:F4}", FStatistic, PValue);
        }
    }
}
