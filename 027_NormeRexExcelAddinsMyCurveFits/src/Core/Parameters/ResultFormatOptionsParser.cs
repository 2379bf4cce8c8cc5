/*
 * Turns three optional worksheet arguments into one ResultFormatOptions: output orientation,
 * whether coefficient names are shown, and whether goodness-of-fit measures are shown. WhenAll
 * takes the three parsers as deferred lambdas. Each argument is parsed by WhenAny over an ordered
 * list of candidate parsers, the first of which supplies a default for an unspecified argument.
 */
using NormeRex.ExcelAddins.MyCurveFits.Core.Formatting;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class ResultFormatOptionsParser
    {
        public Result<ResultFormatOptions> Parse(
            FunctionArgument orientationArg,
            FunctionArgument showCoeffNamesArg,
            FunctionArgument showGoodnessMeasuresArg
            ) =>
            Result
            .WhenAll(
                () => ParseOrientation(orientationArg),
                () => ParseShowCoeffNames(showCoeffNamesArg),
                () => ParseShowGoodnessMeasures(showGoodnessMeasuresArg)
            )
            .ThenDo(x =>
                new ResultFormatOptions(x.Item1, x.Item2, x.Item3)
            );

        /// <summary>
        /// Orientation accepts three forms, listed in this order: an unspecified argument defaults
        /// to Horizontal, a boolean maps to Vertical or Horizontal, and otherwise the value is
        /// parsed as a FormulaOrientation name. ArgumentNotEnum is the error handed to the boolean
        /// parser.
        /// </summary>
        private Result<FormulaOrientation> ParseOrientation(FunctionArgument rawOrientation) =>
            Result
            .WhenAny(
                Result<FunctionArgument>.Success(rawOrientation),
                x => CellParser.ParseNotSpecified(x, FormulaOrientation.Horizontal),
                x => CellParser.ParseBoolAs(x , FormulaOrientation.Vertical, FormulaOrientation.Horizontal, KnownErrors.ArgumentNotEnum),
                CellParser.ParseStringEnum<FormulaOrientation>
            );

        /// <summary>
        /// Left unspecified, coefficient names are shown; otherwise the argument is parsed as a
        /// boolean. Goodness measures below follow the same rule.
        /// </summary>
        private Result<bool> ParseShowCoeffNames(FunctionArgument rawShowCoeffNames) =>
            Result
            .WhenAny(
                Result<FunctionArgument>.Success(rawShowCoeffNames),
                x => CellParser.ParseNotSpecified(x, true),
                CellParser.ParseBool
            );

        private Result<bool> ParseShowGoodnessMeasures(FunctionArgument rawShowGoodnessMeasures) =>
            Result
            .WhenAny(
                Result<FunctionArgument>.Success(rawShowGoodnessMeasures),
                x => CellParser.ParseNotSpecified(x, true),
                CellParser.ParseBool
            );
    }
}
