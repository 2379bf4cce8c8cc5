/*
 * Formats a fit for a fixed multi-cell selection: it builds data vectors with fixed options rather
 * than caller options, then fills exactly the selected area.
 */
using System;
using NormeRex.CurveFits;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Formatting
{
    internal class CseResultFormatter : ResultFormatterBase
    {
        private readonly ExcelSelectedArea _selectedArea;

        public CseResultFormatter(ExcelSelectedArea selectedArea)
        {
            _selectedArea = selectedArea ?? throw new ArgumentNullException(nameof(selectedArea));
        }

        public override object[,] Format(CurveFitBase fit)
        {
            // The builder reads only the two flags; cell placement follows the orientation stored
            // in _selectedArea.
            var format = new Parameters.ResultFormatOptions(FormulaOrientation.Horizontal, true, true);
            var dataVectors = ConvertFitResultToDataVectors(fit, format);
            
            return new ResultFormatter(_selectedArea).FormatResult(dataVectors);
        }
    }
}
