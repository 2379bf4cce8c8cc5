/*
 * Wraps a workbook together with its error template sheet. The constructor checks its arguments,
 * creates the sheet wrapper and initialises it; Dispose releases that wrapper.
 */
using System;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public class McfWorkbook : IMcfWorkbook, IDisposable
    {
        public string Name => _workbook.Name;
        public IErrorTemplatesMcfWorksheet ErrorTemplatesSheet { get; }
        
        private readonly IWorkbook _workbook;

        public McfWorkbook(IDefaultErrorTemplateProvider errorTemplateProvider, IMcfErrorMarker errorMarker, IWorkbook workbook)
        {
            if (errorTemplateProvider == null)
            {
                throw new ArgumentNullException(nameof(errorTemplateProvider));
            }
            if (errorMarker == null)
            {
                throw new ArgumentNullException(nameof(errorMarker));
            }

            _workbook = workbook ?? throw new ArgumentNullException(nameof(workbook));

            ErrorTemplatesSheet = new ErrorTemplatesMcfWorksheet(errorTemplateProvider, errorMarker, workbook);
            // Initialize only attaches to an existing "_MyCurveFitMessages" sheet and does not
            // create one; if the sheet is missing, the wrapper stays detached.
            ErrorTemplatesSheet.Initialize();
        }

        public void Dispose()
        {
            ErrorTemplatesSheet?.Dispose();
        }
    }
}
