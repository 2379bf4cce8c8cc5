/*
 * Contract for turning a fitted curve into a two-dimensional grid of cell values.
 */
using NormeRex.CurveFits;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Formatting
{
    internal interface IResultFormatter
    {
        object[,] Format(CurveFitBase fit);
    }
}
