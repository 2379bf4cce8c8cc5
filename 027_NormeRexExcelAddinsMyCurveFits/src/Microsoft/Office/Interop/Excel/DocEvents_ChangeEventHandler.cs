/*
 * Delegate type for a sheet change event, passing the changed cells as a Range COM interface.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.DocEvents_ChangeEventHandler")]
    public delegate void DocEvents_ChangeEventHandler([In] [MarshalAs(UnmanagedType.Interface)] Range Target);
}
