/*
 * Adapts an interop Workbook to IWorkbook, wrapping each sheet it returns in a new ExcelWorksheet.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    class ExcelWorkbook : IWorkbook
    {
        private readonly Workbook _workbook;

        public string Name => _workbook.Name;

        public ExcelWorkbook(Workbook workbook)
        {
            _workbook = workbook ?? throw new ArgumentNullException(nameof(workbook));
        }

        public IWorksheet CreateSheet(string name)
        {
            // If the name is already taken, the extension method returns the existing sheet
            // instead of adding one.
            return new ExcelWorksheet(_workbook.CreateSheet(name));
        }

        public IWorksheet GetSheet(string name)
        {
            var sheet = _workbook.GetSheet(name);

            return sheet != null
                ? new ExcelWorksheet(sheet)
                : null;
        }
    }
}
