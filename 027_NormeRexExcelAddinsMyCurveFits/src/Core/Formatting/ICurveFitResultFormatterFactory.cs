/*
 * Factory contract that turns result format options into a result formatter.
 */
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Formatting
{
    internal interface ICurveFitResultFormatterFactory
    {
        IResultFormatter Build(ResultFormatOptions formatOptions);
    }
}
