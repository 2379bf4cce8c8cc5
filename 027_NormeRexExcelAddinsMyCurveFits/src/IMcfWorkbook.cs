/*
 * Disposable workbook wrapper exposing its name and its error template sheet.
 */
using System;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public interface IMcfWorkbook : IDisposable
    {
        string Name { get; }
        IErrorTemplatesMcfWorksheet ErrorTemplatesSheet { get; }
    }
}
