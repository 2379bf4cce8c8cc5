/*
 * Exposes a column's width as an integer.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public class WorksheetColumn : IWorksheetColumn
    {
        private readonly Range _range;

        public int Width
        {
            // The cast truncates Excel's fractional width, so 8.43 reads back as 8.
            get => (int)_range.ColumnWidth;
            set => _range.ColumnWidth = value;
        }

        public WorksheetColumn(Range range)
        {
            _range = range ?? throw new ArgumentNullException(nameof(range));
        }
    }
}
