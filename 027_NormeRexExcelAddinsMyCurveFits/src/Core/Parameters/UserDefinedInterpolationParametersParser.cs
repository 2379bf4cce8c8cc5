/*
 * Reads a user-defined interpolation from a range of coefficient values and an equation. It
 * requires at least one value, and exactly as many values as there are coefficient names in the
 * equation text.
 */
using System.Collections.Generic;
using System.Linq;

using NormeRex.CurveFits.Utility;
using NormeRex.ExcelAddins.MyCurveFits.Core.Formatting;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class UserDefinedInterpolationParametersParser
    {
        private readonly UserDefinedCoeffsParser _userDefinedCoeffsParser = new UserDefinedCoeffsParser();

        public Result<UserDefinedInterpolationParameters> Parse(FunctionArgument coefficientsArg, FunctionArgument equationArg)
        {
            return Result.WhenAll(
                    () => ParseCoefficientValues(coefficientsArg),
                    () => CellParser.ParseArgumentAsString(equationArg),
                    () => _userDefinedCoeffsParser.Parse(equationArg))
                .SuccessIf(x => x.Item1.Count == x.Item3.Count, () => KnownErrors.CoefficientsSizeMismatch)
                .ThenDo(x => new UserDefinedInterpolationParameters(x.Item1, x.Item2, x.Item3));
        }

        private Result<IReadOnlyList<double>> ParseCoefficientValues(FunctionArgument coefficientsArg)
        {
            // An empty vector fails with LackOfData(1).
            return CellParser.ParseArgumentAsDoubleVector(coefficientsArg)
                .SuccessIf(x => DataValidation.ValidateVectorMinimumSize(x, 1), () => KnownErrors.LackOfData(1));
        }
    }
}
