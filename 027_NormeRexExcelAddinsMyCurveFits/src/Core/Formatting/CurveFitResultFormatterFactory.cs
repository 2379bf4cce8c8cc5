/*
 * Chooses the layout strategy for a fit result. It reads the current selection from the Excel
 * manager and returns a fixed-area formatter when Excel lacks dynamic arrays or more than one cell
 * is selected; otherwise it returns a formatter sized by the data.
 */
using System;
using NormeRex.ExcelAddins.MyCurveFits.Core;
using NormeRex.ExcelAddins.MyCurveFits.Core.Parameters;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Formatting
{
    internal class CurveFitResultFormatterFactory : ICurveFitResultFormatterFactory
    {
        private readonly IExcelManager _excelManager;

        public CurveFitResultFormatterFactory(IExcelManager excelManager)
        {
            _excelManager = excelManager ?? throw new ArgumentNullException(nameof(excelManager));
        }

        public IResultFormatter Build(ResultFormatOptions formatOptions)
        {
            return GetResultFormatter(formatOptions);
        }

        private IResultFormatter GetResultFormatter(ResultFormatOptions formatOptions)
        {
            var selectedArea = _excelManager.GetExcelSelectedArea();

            if (IsCSEFormatting(selectedArea))
            {
                // formatOptions is not passed on in this branch.
                return new CseResultFormatter(selectedArea);
            }
            
            return new DynamicArrayResultFormatter(formatOptions);
        }

        private bool IsCSEFormatting(ExcelSelectedArea selectedArea)
        {
            // Only a single selected cell on dynamic-array Excel gives false; for example, a 1x1
            // selection spills, while a 1x3 one is filled in place.
            return !_excelManager.SupportsDynamicArrays() || selectedArea.Columns > 1 || selectedArea.Rows > 1;
        }
    }
}
