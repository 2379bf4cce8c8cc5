using System.Globalization;
using System.Text;
using Extreme.DataAnalysis;

namespace Extreme.Statistics.TimeSeriesAnalysis
{
    // The parts of a time series model's summary.
    public abstract partial class TimeSeriesModel
    {
        /// <summary>Writes the kind of model, its state and the time of the summary.</summary>
        protected void SummarizeHeader(StringBuilder summary) { WriteInformationHeader(summary); }

        /// <summary>Writes the number of observations and the residual sum of squares of the fitted series.</summary>
        protected void SummarizePredictions(StringBuilder summary)
        {
            summary.AppendFormat(CultureInfo.CurrentCulture, "Observations:   {0,12}        Residual sum of squares: {1,12:G6}",
                Residuals.Length, Residuals.NormSquared()).AppendLine();
        }

        /// <summary>Writes one line per parameter under the parameters banner.</summary>
        protected static void SummarizeParameters(StringBuilder summary, ParameterVector parameters)
        {
            summary.AppendLine(SummaryConstants.ParametersBanner);
            FillParametersSummary(summary, parameters);
        }
    }
}
