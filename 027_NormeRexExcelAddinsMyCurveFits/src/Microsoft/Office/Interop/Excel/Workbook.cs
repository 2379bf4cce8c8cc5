namespace Microsoft.Office.Interop.Excel
{
    // Rest of the embedded Excel interop set, with only the members the add-in uses (written from
    // its callers; the GUIDs and DispIds the compiler copies from the Excel type library are not
    // reproduced here). VARIANT members are dynamic, as the compiler imports them.
    public interface Workbook
    {
        string Name { get; }

        Sheets Sheets { get; }
    }
}
