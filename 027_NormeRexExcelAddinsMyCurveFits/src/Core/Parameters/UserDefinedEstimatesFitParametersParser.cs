/*
 * Reads plain user estimates: the range is flattened into one vector that must hold exactly one
 * entry per coefficient, and no constraints are attached.
 */
using NormeRex.ExcelAddins.MyCurveFits.Core.Formatting;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class UserDefinedEstimatesFitParametersParser : UserDefinedEstimatesFitParametersParserBase
    {
        protected override Result<RawEstimates> ParseArgumentToRawEstimates(
            ExpandedEquation expandedEquation,
            object[,] estimatesRaw)
        {
            var estimates = CellParser.ConvertExcelRangeToVector(estimatesRaw);

            // For example three coefficients need three estimate cells; any other count fails with
            // EstimatesSizeMismatch.
            if (estimates.Count != expandedEquation.Coefficients.Count || !IsEstimatesValid(estimatesRaw))
            {
                return KnownErrors.EstimatesSizeMismatch(expandedEquation.Coefficients);
            }

            return new RawEstimates(expandedEquation, estimates);
        }
    }
}
