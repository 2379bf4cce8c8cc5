/*
 * Reads advanced user estimates from a range with one row per coefficient and three columns,
 * giving estimate, minimum and maximum constraint lists in coefficient order.
 */
using System.Collections.Generic;
using System.Linq;
using NormeRex.ExcelAddins.MyCurveFits.Core.Formatting;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class UserDefinedAdvancedFitParametersParser : UserDefinedEstimatesFitParametersParserBase
    {
        protected override Result<RawEstimates> ParseArgumentToRawEstimates(
            ExpandedEquation expandedEquation,
            object[,] estimatesRaw)
        {
            // For example an equation with coefficients a, b and c needs a 3 by 3 range; a wrong
            // row count, a column count other than 3 or a failed IsEstimatesValid check all give
            // the size mismatch error.
            if (estimatesRaw.GetLength(1) != 3
                || estimatesRaw.GetLength(0) != expandedEquation.Coefficients.Count
                || !IsEstimatesValid(estimatesRaw))
            {
                return KnownErrors.AdvancedEstimatesSizeMismatch(expandedEquation.Coefficients);
            }

            var estimates = EnumerateColumn(estimatesRaw, 0).ToArray();
            var minConstraints = EnumerateColumn(estimatesRaw, 1).ToArray();
            var maxConstraints = EnumerateColumn(estimatesRaw, 2).ToArray();

            return new RawEstimates(expandedEquation, estimates, minConstraints, maxConstraints);
        }

        private IEnumerable<object> EnumerateColumn(object[,] estimatesRaw, int column)
        {
            for (int rowIndex = 0; rowIndex < estimatesRaw.GetLength(0); rowIndex++)
            {
                yield return estimatesRaw[rowIndex, column];
            }
        }
    }
}
