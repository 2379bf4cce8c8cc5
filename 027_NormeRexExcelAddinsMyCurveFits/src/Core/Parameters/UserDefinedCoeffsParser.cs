/*
 * Extracts the coefficient names from a user-defined equation argument. The cell is read as a
 * string, the text is prepared by UserDefinedEquation.PrepareEquation, and the names it reports
 * are copied into an array, so the result is a fixed list.
 */
using System.Collections.Generic;
using System.Linq;
using NormeRex.CurveFits.Utility;
using NormeRex.ExcelAddins.MyCurveFits.Core.Formatting;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class UserDefinedCoeffsParser
    {
        public Result<IReadOnlyList<string>> Parse(FunctionArgument equationArg) =>
            Result
            .Success(equationArg)
            .ThenDo(CellParser.ParseArgumentAsString)
            .ThenDo(PrepareEquation)
            .ThenDo(GetCoefficients);

        private string PrepareEquation(string rawEquation) => 
            UserDefinedEquation.PrepareEquation(rawEquation, true);

        private IReadOnlyList<string> GetCoefficients(string equation) =>
            UserDefinedEquation.Coefficients(equation, true, false, true).ToArray();
    }
}
