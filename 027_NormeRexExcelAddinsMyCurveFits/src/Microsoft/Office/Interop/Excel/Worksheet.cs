namespace Microsoft.Office.Interop.Excel
{
    // Rest of the embedded Excel interop set, with only the members the add-in uses (written from
    // its callers; the GUIDs and DispIds the compiler copies from the Excel type library are not
    // reproduced here). VARIANT members are dynamic, as the compiler imports them.
    public interface Worksheet : DocEvents_Event
    {
        string Name { get; set; }

        XlSheetVisibility Visible { get; set; }

        /// <summary>
        /// All cells of the sheet; Range["A1:B2"] and Columns["A:B"] index into it.
        /// </summary>
        Range Cells { get; }

        Range Range { get; }

        Range Columns { get; }

        void Select();

        void Delete();

        void _Protect();
    }
}
