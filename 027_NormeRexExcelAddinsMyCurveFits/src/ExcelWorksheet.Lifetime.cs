using System;
using Microsoft.Office.Interop.Excel;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    partial class ExcelWorksheet
    {
        /// <summary>
        /// Follows the sheet's cell changes and its deletion until disposed.
        /// </summary>
        public ExcelWorksheet(Worksheet worksheet)
        {
            _worksheet = worksheet ?? throw new ArgumentNullException(nameof(worksheet));
            Columns = new WorksheetColumns(worksheet);
            _worksheet.Change += WorksheetOnChange;
            _worksheet.BeforeDelete += WorksheetOnBeforeDelete;
        }

        public void Dispose()
        {
            _worksheet.Change -= WorksheetOnChange;
            _worksheet.BeforeDelete -= WorksheetOnBeforeDelete;
        }
    }
}
