/*
 * Embedded COM interop declarations for Excel's application events, limited to WorkbookActivate
 * and its event-source interface.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeIdentifier marks an embedded type that is matched to Excel's own type by GUID.
    /// </summary>
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00024413-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface AppEvents
    {
        [PreserveSig]
        [DispId(1568)]
        void WorkbookActivate([In] [MarshalAs(UnmanagedType.Interface)] Workbook Wb);
    }

    [ComEventInterface(typeof(AppEvents), typeof(AppEvents))]
    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.AppEvents_Event")]
    public interface AppEvents_Event
    {
        event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
    }
}
