/*
 * Minimal embedded interop view of Excel's Font object, exposing only Bold and Italic.
 */
namespace Microsoft.Office.Interop.Excel
{
    using System.Runtime.InteropServices;

    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("0002084D-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Font
    {
        /// <summary>
        /// Both properties are typed object and marshalled as VARIANT, so values arrive boxed and
        /// must be cast.
        /// </summary>
        [DispId(96)]
        object Bold { [DispId(96)] [return: MarshalAs(UnmanagedType.Struct)] get; [param: In] [DispId(96)] [param: MarshalAs(UnmanagedType.Struct)] set; }

        [DispId(101)]
        object Italic { [DispId(101)] [return: MarshalAs(UnmanagedType.Struct)] get; [param: In] [DispId(101)] [param: MarshalAs(UnmanagedType.Struct)] set; }
    }
}
