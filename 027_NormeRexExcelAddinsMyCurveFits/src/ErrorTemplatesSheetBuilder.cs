/*
 * Creates the "_MyCurveFitMessages" sheet and lays it out. Columns A and B are widened, a bold
 * header row and an italic tip are written, and each template's default text goes in column A from
 * row 2 down. The sheet is then protected. Every cell is unlocked first and the header, tip and
 * default cells are locked again, so under protection the custom-text column stays editable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal class ErrorTemplatesSheetBuilder
    {
        private readonly IWorkbook _workbook;

        public ErrorTemplatesSheetBuilder(IWorkbook workbook)
        {
            _workbook = workbook ?? throw new ArgumentNullException(nameof(workbook));
        }

        public IWorksheet Build(IEnumerable<ErrorTemplateRow> templateRows)
        {
            if (templateRows == null)
            {
                throw new ArgumentNullException(nameof(templateRows));
            }

            IWorksheet customErrorsSheet = _workbook.CreateSheet("_MyCurveFitMessages");

            PopulateDefaultErrorData(customErrorsSheet, templateRows);

            return customErrorsSheet;
        }

        private void PopulateDefaultErrorData(IWorksheet customErrorsSheet, IEnumerable<ErrorTemplateRow> templateRows)
        {
            // Unlocking all cells before Protect is what leaves column B and other unused cells
            // editable.
            customErrorsSheet.CellsLocked = false;

            customErrorsSheet.Columns["A"].First().Width = 60;
            customErrorsSheet.Columns["B"].First().Width = 60;

            PopulateErrorHeadersRow(customErrorsSheet);
            PopulateTooltip(customErrorsSheet);
            PopulateErrorRows(customErrorsSheet, templateRows);

            customErrorsSheet.Protect();
        }

        private void PopulateErrorHeadersRow(IWorksheet customErrorsSheet)
        {
            IWorksheetCell defaultErrorHeaderCell = customErrorsSheet[1, 1];
            IWorksheetCell customErrorHeaderCell = customErrorsSheet[1, 2];

            ApplyHeaderStyle(defaultErrorHeaderCell, "Default Message");
            ApplyHeaderStyle(customErrorHeaderCell, "Custom Message");
        }

        private void ApplyHeaderStyle(IWorksheetCell cell, string header)
        {
            cell.Value = header;
            cell.Bold = true;
            cell.Locked = true;
        }

        private void PopulateTooltip(IWorksheet customErrorsSheet)
        {
            // The tip sits in C2, outside columns A and B, so the worksheet's change handler
            // ignores it.
            IWorksheetCell tooltipCell = customErrorsSheet[2, 3];

            tooltipCell.Value = "Tip: Press Ctrl + Alt + F9 (Recalculate) to apply any changes made here to the workbook.";
            tooltipCell.Italic = true;
            tooltipCell.Locked = true;
        }

        private void PopulateErrorRows(IWorksheet customErrorsSheet, IEnumerable<ErrorTemplateRow> templateRows)
        {
            // Starts at row 2 to match the keys that ErrorTemplatesMcfWorksheet.ApplyTemplateRows
            // assigns from the same row sequence.
            var row = 2;
            foreach (ErrorTemplateRow templateRow in templateRows)
            {
                IWorksheetCell defaultErrorCell = customErrorsSheet[row, 1];

                defaultErrorCell.Value = templateRow.DefaultTemplate;
                defaultErrorCell.WrapText = true;
                defaultErrorCell.AutoFitRow();
                defaultErrorCell.Locked = true;

                row++;
            }
        }
    }
}
