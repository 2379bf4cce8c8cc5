/*
 * Parses a plain user-defined fit from x, y, optional weights and the equation text, joining the
 * curve-data result and the equation result through Result.WhenAll into one parameters object.
 */
namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class UserDefinedFitParametersParser : UserDefinedFitParametersParseBase
    {
        public Result<UserDefinedFittingParameters> Parse(FunctionArgument xArg, FunctionArgument yArg, FunctionArgument equationArg, FunctionArgument weightsArg = null)
        {
            return Result.WhenAll(
                ParseRawCurveFitDataParameters(xArg, yArg, weightsArg),
                ParseEquationArgument(equationArg))
                .ThenDo(x => new UserDefinedFittingParameters(x.Item1, x.Item2));
        }
    }
}
