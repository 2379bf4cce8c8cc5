using System;
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    partial class ExcelManager
    {
        /// <summary>
        /// Takes Excel's Application from the Excel-DNA host and follows its workbook activations.
        /// </summary>
        public ExcelManager(IDefaultErrorTemplateProvider errorTemplateProvider, IMcfErrorMarker errorMarker)
        {
            _errorTemplateProvider = errorTemplateProvider ?? throw new ArgumentNullException(nameof(errorTemplateProvider));
            _errorMarker = errorMarker ?? throw new ArgumentNullException(nameof(errorMarker));
            _excelApplication = (Application)ExcelDnaUtil.Application;
            _excelApplicationEvents = _excelApplication;
            _excelApplicationEvents.WorkbookActivate += OnWorkbookActivated;
        }

        public void Dispose()
        {
            _excelApplicationEvents.WorkbookActivate -= OnWorkbookActivated;
            ActiveMcfWorkbook?.Dispose();
        }
    }
}
