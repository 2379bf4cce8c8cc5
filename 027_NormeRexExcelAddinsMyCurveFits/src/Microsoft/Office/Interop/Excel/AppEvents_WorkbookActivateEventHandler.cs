/*
 * Delegate type for Excel's workbook-activate event, receiving the workbook as a COM interface.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_WorkbookActivateEventHandler")]
    public delegate void AppEvents_WorkbookActivateEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Workbook Wb);
}
