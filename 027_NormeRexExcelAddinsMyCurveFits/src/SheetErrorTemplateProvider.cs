/*
 * Reads user-supplied error templates from a sheet in the workbook that made the call. A missing
 * workbook or sheet yields null through the null-conditional chain, as does an empty result. This
 * lets a composite provider fall back to the built-in templates.
 */
using System;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal class SheetErrorTemplateProvider : IErrorTemplateProvider
    {
        private readonly IExcelManager _excelManager;

        public SheetErrorTemplateProvider(IExcelManager mcfWorkbookService)
        {
            _excelManager = mcfWorkbookService ?? throw new ArgumentNullException(nameof(mcfWorkbookService));
        }

        public ErrorTemplate Get(ErrorDefinitionBase errorDefinition)
        {
            var mcfWorkbook = _excelManager.GetCallingWorkbook();

            var errorTemplateSheet = mcfWorkbook?.ErrorTemplatesSheet;

            string foundErrorTemplate = null;
            // Fixed errors are matched by their message text, and all others by their numeric
            // code.
            if (errorDefinition is FixedErrorDefinition fixedError)
            {
                foundErrorTemplate = errorTemplateSheet?.FindByMessage(fixedError.Error);
            }
            else
            {
                foundErrorTemplate = errorTemplateSheet?.FindByCode(errorDefinition.Code);
            }

            // Both null and an empty value count as no template found.
            if (!string.IsNullOrEmpty(foundErrorTemplate))
            {
                return new ErrorTemplate(errorDefinition.Code, foundErrorTemplate);
            }

            return null;
        }
    }
}
