/*
 * Keeps an in-memory map from sheet row numbers to error template pairs for the messages sheet,
 * with the default text in column A and the custom text in column B, and answers lookups of custom
 * messages by code or by default message. Initialize and Create seed the map from the built-in
 * templates at rows 2 onward, and Initialize then overlays what the existing sheet holds. Later
 * edits arrive through OnChange and update or remove single entries. AddTemplate finds or appends
 * a row for a message and moves the selection to its custom cell.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public class ErrorTemplatesMcfWorksheet : McfWorksheet, IErrorTemplatesMcfWorksheet
    {
        private readonly IDefaultErrorTemplateProvider _errorTemplateProvider;
        private readonly IMcfErrorMarker _errorMarker;

        private readonly ErrorTemplateRowsBuilder _errorTemplateRowsBuilder;
        private readonly ErrorTemplatesSheetBuilder _errorTemplatesSheetBuilder;
        private readonly ErrorTemplateSearcher _errorTemplateSearcher;

        /// <summary>
        /// Keys are sheet row numbers of at least 2; each value holds the default and custom text
        /// of that row.
        /// </summary>
        private readonly Dictionary<int, ErrorTemplateRow> _templateRows = new Dictionary<int, ErrorTemplateRow>();

        public ErrorTemplatesMcfWorksheet(IDefaultErrorTemplateProvider errorTemplateProvider, IMcfErrorMarker errorMarker, IWorkbook workbook)
            : base(workbook, "_MyCurveFitMessages")
        {
            _errorTemplateProvider = errorTemplateProvider ?? throw new ArgumentNullException(nameof(errorTemplateProvider));
            _errorMarker = errorMarker ?? throw new ArgumentNullException(nameof(errorMarker));
            _errorTemplateRowsBuilder = new ErrorTemplateRowsBuilder(errorTemplateProvider);
            _errorTemplatesSheetBuilder = new ErrorTemplatesSheetBuilder(workbook);
            _errorTemplateSearcher = new ErrorTemplateSearcher(_errorTemplateProvider);
        }

        protected override void OnDelete()
        {
            _templateRows.Clear();

            SetSheet(null);
        }

        protected override void OnChange(IEnumerable<IWorksheetCell> updatedCells)
        {
            ApplyCustomTemplatesFromRange(Worksheet, updatedCells);
        }

        private void ApplyCustomTemplatesFromRange(IWorksheet worksheet, IEnumerable<IWorksheetCell> updatedCells)
        {
            foreach (IWorksheetCell cell in updatedCells)
            {
                ApplyCustomTemplateFromRange(worksheet, cell);
            }
        }

        private void ApplyCustomTemplateFromRange(IWorksheet worksheet, IWorksheetCell cell)
        {
            // Only edits in columns A and B below row 1 affect the map; all other cells are
            // ignored.
            if ((cell.Column != 1 && cell.Column != 2) || (cell.Row == 1))
            {
                return;
            }

            if (cell.Column == 1)
            {
                ApplyDefaultTemplate(worksheet, cell);

                return;
            }

            ApplyCustomTemplate(cell);
        }

        private void ApplyDefaultTemplate(IWorksheet worksheet, IWorksheetCell cell)
        {
            string template = GetValueFromCell(cell);

            // Clearing column A drops the row, so neither lookup returns its custom message any
            // more.
            if (string.IsNullOrEmpty(template))
            {
                _templateRows.Remove(cell.Row);

                return;
            }

            // Column B is read again here so that the pair stays consistent when only column A
            // changed.
            IWorksheetCell customMessageCell = worksheet[cell.Row, 2];

            string customTemplate = GetValueFromCell(customMessageCell);

            if (_templateRows.TryGetValue(cell.Row, out ErrorTemplateRow row))
            {
                // The existing object is updated in place, so any other property it carries, such
                // as the code FindByCode matches, is kept.
                row.DefaultTemplate = template;
                row.CustomTemplate = customTemplate;
            }
            else
            {
                var newRow = new ErrorTemplateRow
                {
                    DefaultTemplate = template,
                    CustomTemplate = customTemplate
                };

                _templateRows[cell.Row] = newRow;
            }
        }

        private void ApplyCustomTemplate(IWorksheetCell cell)
        {
            string template = GetValueFromCell(cell);

            // A column B edit on a row with no column A entry is ignored.
            if (!_templateRows.TryGetValue(cell.Row, out ErrorTemplateRow row))
            {
                return;
            }

            row.CustomTemplate = template;
        }

        private string GetValueFromCell(IWorksheetCell cell)
        {
            // Strings lose their error mark; numbers use the current culture, so 1.5 becomes "1,5"
            // under a comma-decimal culture; empty or other cells give an empty string.
            switch (cell?.Value)
            {
                case string template:
                    return _errorMarker.RemoveMark(template);
                case double number:
                    return number.ToString(CultureInfo.CurrentCulture);
                default:
                    return string.Empty;
            }
        }

        public override void Initialize()
        {
            IWorksheet customErrorsSheet = GetCustomErrorsWorksheet();

            // Without an existing sheet, nothing is loaded and no sheet is set.
            if (customErrorsSheet == null)
            {
                return;
            }

            IEnumerable<ErrorTemplateRow> templateRows = _errorTemplateRowsBuilder.Build();

            // Seeds rows 2 onward with the built-in defaults, then the scan of A1:A10001 overlays
            // what the sheet actually holds, including custom messages in column B.
            ApplyTemplateRows(templateRows);

            // Each column A cell makes ApplyDefaultTemplate read column B of its row; the range
            // reaches row 10001, the same limit AddNewTemplate uses.
            IEnumerable<IWorksheetCell> updatedCells = customErrorsSheet["A1:A10001"];

            ApplyCustomTemplatesFromRange(customErrorsSheet, updatedCells);

            SetSheet(customErrorsSheet);
        }

        public override void Create()
        {
            // Create does nothing when the sheet already exists.
            if (IsSheetAvailable)
            {
                return;
            }

            // The sequence is materialized once so that the sheet builder and the map receive the
            // same rows.
            ErrorTemplateRow[] templateRows = _errorTemplateRowsBuilder.Build().ToArray();
            IWorksheet customErrorsSheet = _errorTemplatesSheetBuilder.Build(templateRows);
            ApplyTemplateRows(templateRows);

            SetSheet(customErrorsSheet);
        }

        private void ApplyTemplateRows(IEnumerable<ErrorTemplateRow> templateRows)
        {
            _templateRows.Clear();

            // Numbering starts at row 2, so the third template is stored under row 4.
            var row = 2;
            foreach (ErrorTemplateRow templateRow in templateRows)
            {
                _templateRows[row++] = templateRow;
            }
        }

        public void AddTemplate(string template)
        {
            if (string.IsNullOrEmpty(template))
            {
                return;
            }

            template = _errorMarker.RemoveMark(template);

            // An existing row is reused; only unknown text gets a new row.
            if (!_errorTemplateSearcher.TryFindTemplate(template, _templateRows, out int templateRow))
            {
                templateRow = AddNewTemplate(template);
            }

            ActivateCustomTemplateCell(templateRow);
        }

        private int AddNewTemplate(string template)
        {
            // Picks the lowest row from 2 to 10001 not in the map, e.g. keys 2, 3 and 5 give 4; if
            // all of them are taken, Min throws InvalidOperationException on the empty sequence.
            int freeRow = Enumerable.Range(2, 10000)
                .Except(_templateRows.Select(x => x.Key))
                .Min();

            Worksheet[freeRow, 1].Value = template;

            _templateRows[freeRow] = new ErrorTemplateRow
            {
                DefaultTemplate = template
            };

            // Copies whatever column B already holds at that row into the new entry.
            ApplyCustomTemplate(Worksheet[freeRow, 2]);

            return freeRow;
        }

        private void ActivateCustomTemplateCell(int row)
        {
            // Exceptions from showing, selecting or activating are swallowed, so AddTemplate still
            // returns after the map has been updated.
            try
            {
                Show();
                Worksheet.Select();
                Worksheet[row, 2].Activate();
            }
            catch (Exception)
            {
            }
        }

        public string FindByCode(int code)
        {
            // Returns the custom text of the first row with that code, null when no row matches,
            // or an empty string when its column B is blank.
            string template = _templateRows.Values
                .Where(x => x.PredefinedTemplateCode == code)
                .Select(x => x.CustomTemplate)
                .FirstOrDefault();

            return template;
        }

        public string FindByMessage(string error)
        {
            if (string.IsNullOrEmpty(error))
            {
                return null;
            }

            // The default text is unmarked before comparing, but the error argument is compared
            // exactly as given and case-sensitively.
            string template = _templateRows
                .Where(x => error.Equals(_errorMarker.RemoveMark(x.Value.DefaultTemplate)))
                .Select(x => x.Value)
                .FirstOrDefault()
                ?.CustomTemplate;

            return template;
        }
    }
}
