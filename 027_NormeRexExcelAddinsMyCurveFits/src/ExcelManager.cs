/*
 * Gives the add-in its view of the Excel host. On workbook activation it disposes the previous
 * McfWorkbook wrapper, wraps the new workbook, then raises WorkbookActivated. For worksheet
 * functions it finds the calling cell's workbook from the caller's bracketed sheet name, reusing
 * the active wrapper when the names match, and it measures the calling range.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;
using NormeRex.CurveFits;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    partial class ExcelManager : IExcelManager, IDisposable
    {
        /// <summary>
        /// Matches names like "[Book1.xlsx]Sheet1": group 1 captures the bracketed workbook name
        /// and group 2 the sheet name.
        /// </summary>
        private const string WorksheetFullNameRegexPattern = "\\[([^\\]]+)\\](.+)";

        private readonly IDefaultErrorTemplateProvider _errorTemplateProvider;
        private readonly IMcfErrorMarker _errorMarker;
        private readonly Application _excelApplication;
        private readonly AppEvents_Event _excelApplicationEvents;
        /// <summary>
        /// Stays null until SupportsDynamicArrays first runs, then caches the probe result.
        /// </summary>
        private bool? _supportsDynamicArrays;

        public bool IsWorkbookOpened => _excelApplication.ActiveWorkbook != null;

        public IMcfWorkbook ActiveMcfWorkbook { get; private set; }

        public event Action WorkbookActivated;

        /// <summary>
        /// The wrapper is replaced before WorkbookActivated is raised, so handlers read the new
        /// ActiveMcfWorkbook.
        /// </summary>
        private void OnWorkbookActivated(Workbook wb)
        {
            SetActiveWorkbook(wb);
            WorkbookActivated?.Invoke();
        }

        private void SetActiveWorkbook(Workbook wb)
        {
            ActiveMcfWorkbook?.Dispose();
            ActiveMcfWorkbook = wb == null
                ? null
                : new McfWorkbook(_errorTemplateProvider, _errorMarker, new ExcelWorkbook(wb));
        }

        public bool SupportsDynamicArrays()
        {
            if (!_supportsDynamicArrays.HasValue)
                _supportsDynamicArrays = EvaluateSupportsDynamicArrays();

            return _supportsDynamicArrays.Value;
        }

        private bool EvaluateSupportsDynamicArrays()
        {
            try
            {
                // A probe: if this call throws, the feature is treated as unavailable.
                XlCall.Excel(614, new object[] { 1 }, new object[] { true });
                return true;
            }
            catch
            {
                return false;
            }
        }

        public IMcfWorkbook GetCallingWorkbook()
        {
            // Returns null unless the caller is a cell reference.
            if (!(XlCall.Excel(XlCall.xlfCaller) is ExcelReference caller))
                return null;

            if (!(XlCall.Excel(XlCall.xlSheetNm, caller) is string callerSheetName))
                return null;

            var workbookName = GetWorkbookName(callerSheetName);
            return GetWorkbookByName(workbookName);
        }

        private string GetWorkbookName(string callerSheetName)
        {
            var match = Regex.Match(callerSheetName, WorksheetFullNameRegexPattern);
            return match.Success ? match.Groups[1].Value : null;
        }

        private IMcfWorkbook GetWorkbookByName(string name)
        {
            // Reuses the active wrapper. Other workbooks get a fresh wrapper that is not stored,
            // so SetActiveWorkbook never disposes it.
            if (ActiveMcfWorkbook != null && ActiveMcfWorkbook.Name.Equals(name))
                return ActiveMcfWorkbook;

            var workbook = _excelApplication.Workbooks
                ?.OfType<Workbook>()
                .FirstOrDefault(wb => wb.Name == name);

            return workbook != null
                ? new McfWorkbook(_errorTemplateProvider, _errorMarker, new ExcelWorkbook(workbook))
                : null;
        }

        public string GetSelectedCellValue()
        {
            if (_excelApplication.Selection == null)
                return null;

            // Value as string gives null for numbers, empty cells and multi-cell selections, since
            // those return non-string values.
            return ((Range)_excelApplication.Selection).Value as string;
        }

        public ExcelSelectedArea GetExcelSelectedArea()
        {
            var caller = (ExcelReference)XlCall.Excel(XlCall.xlfCaller);
            // Bounds are inclusive, so rows 2 to 6 in a single column give 5 rows, 1 column and a
            // vertical orientation.
            return new ExcelSelectedArea(caller.RowLast - caller.RowFirst + 1, caller.ColumnLast - caller.ColumnFirst + 1);
        }
    }
}
