/*
 * Parses x, y and optional weight arguments through the shared base pipeline and, on success,
 * wraps the resulting curve fit data in CommonFittingParameters.
 */
using NormeRex.CurveFits.Data;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class CommonFitParametersParser : FitParametersParserBase
    {
        public Result<CommonFittingParameters> Parse(
            FunctionArgument xArg,
            FunctionArgument yArg,
            FunctionArgument weightsArg = null)
        {
            return ParseRawCurveFitDataParameters(xArg, yArg, weightsArg)
                .ThenDo(x => new CommonFittingParameters(x));
        }
    }
}
