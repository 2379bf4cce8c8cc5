/*
 * Gives user-defined fit parsers a shared equation reader: the argument must hold a string, and
 * anything else becomes ArgumentNotString.
 */
namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class UserDefinedFitParametersParseBase : FitParametersParserBase
    {
        protected Result<string> ParseEquationArgument(FunctionArgument equationArgument) =>
            equationArgument.Value is string equation
                ? (Result<string>) equation
                : (Result<string>) KnownErrors.ArgumentNotString(equationArgument);
    }
}
