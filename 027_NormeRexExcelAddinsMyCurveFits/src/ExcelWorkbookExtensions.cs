/*
 * Interop helpers that find or add a worksheet by name and enumerate a range lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    static class ExcelWorkbookExtensions
    {
        public static Worksheet CreateSheet(this Workbook workbook, string sheetName)
        {
            var currentWorksheet = workbook.GetSheet(sheetName);

            if (currentWorksheet != null)
                return currentWorksheet;

            // Sheets is 1-based, so index Count is the last sheet, chart sheets included.
            var lastWorksheet = workbook.Sheets[workbook.Sheets.Count]; // Current is added after last
            var worksheet = (Worksheet)workbook.Sheets.Add(After: lastWorksheet);
            worksheet.Name = sheetName;
            return worksheet;
        }

        public static Worksheet GetSheet(this Workbook workbook, string sheetName)
        {
            // Uses a case-insensitive ordinal match, so "data" finds "Data". OfType skips chart
            // sheets.
            return workbook.Sheets
                ?.OfType<Worksheet>()
                .FirstOrDefault(x => x.Name.Equals(sheetName, StringComparison.OrdinalIgnoreCase));
        }

        public static IEnumerable<Range> EnumerateCells(this Range range)
        {
            // Yields each member of the range as a Range, lazily. For ranges taken from Columns,
            // these members are whole columns.
            foreach (Range row in range)
                yield return row;
        }
    }
}
