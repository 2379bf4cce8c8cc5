/*
 * One row or column of output cells, with the smallest selection width needed before
 * ResultFormatter places it.
 */
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Formatting
{
    internal class ResultDataVector
    {
        public IReadOnlyList<object> Data { get; }
        public int MinRequiredSelectionWidth { get; }

        public ResultDataVector(IReadOnlyList<object> data, int minRequiredSelectionWidth)
        {
            Data = data;
            MinRequiredSelectionWidth = minRequiredSelectionWidth;
        }
    }
}
