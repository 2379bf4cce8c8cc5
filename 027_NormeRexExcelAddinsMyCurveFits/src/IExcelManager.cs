/*
 * Contract for reaching the host application: open and active workbook state, a workbook
 * activation event, the calling workbook, dynamic array support and the current selection.
 */
using System;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal interface IExcelManager
    {
        bool IsWorkbookOpened { get; }
        IMcfWorkbook ActiveMcfWorkbook { get; }

        event Action WorkbookActivated;

        bool SupportsDynamicArrays();
        IMcfWorkbook GetCallingWorkbook();
        string GetSelectedCellValue();
        ExcelSelectedArea GetExcelSelectedArea();
    }
}
