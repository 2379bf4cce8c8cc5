/*
 * Looks up worksheet columns by a range string and wraps each one in a WorksheetColumn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public class WorksheetColumns : IWorksheetColumns
    {
        private readonly Worksheet _worksheet;

        public WorksheetColumns(Worksheet worksheet)
        {
            // Rejects a null sheet at construction, so the indexer can use the field without a
            // null check.
            _worksheet = worksheet ?? throw new ArgumentNullException(nameof(worksheet));
        }

        public IEnumerable<IWorksheetColumn> this[string range] => _worksheet.Columns[range]
            .EnumerateCells()
            .Select(x => new WorksheetColumn(x));
    }
}
