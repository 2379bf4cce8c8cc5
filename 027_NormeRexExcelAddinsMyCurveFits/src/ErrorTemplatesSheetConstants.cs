/*
 * Fixes the layout of the error message sheet: headers in row 1, entries from row 2, default text
 * in column 1 (A), custom text in column 2 (B), and a tooltip at row 2, column 3. The numeric and
 * letter forms of each column must agree, so change both together.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal static class ErrorTemplatesSheetConstants
    {
        public const int HeadersRow = 1;
        public const int DataRowStart = 2;
        public const int DefaultTemplateColumn = 1;
        public const int CustomTemplateColumn = 2;
        public const int TooltipRow = 2;
        public const int TooltipColumn = 3;

        public const string DefaultTemplateColumnRange = "A";
        public const string DefaultTemplateHeaderRange = "A1";
        public const string DefaultTemplateHeaderName = "Default Message";

        public const string CustomTemplateColumnRange = "B";
        public const string CustomTemplateHeaderRange = "B1";
        public const string CustomTemplateHeaderName = "Custom Message";

        public const string TipMessage = @"Tip: Press Ctrl + Alt + F9 (Recalculate) to apply any changes made here to the workbook.";

        public const int ColumnWidthInCharacters = 60;

        public const string SheetName = "_MyCurveFitMessages";
    }
}
