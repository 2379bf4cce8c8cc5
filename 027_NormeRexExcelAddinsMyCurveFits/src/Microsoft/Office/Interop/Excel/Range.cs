namespace Microsoft.Office.Interop.Excel
{
    using System.Collections;

    // Rest of the embedded Excel interop set, with only the members the add-in uses (written from
    // its callers; the GUIDs and DispIds the compiler copies from the Excel type library are not
    // reproduced here). VARIANT members are dynamic, as the compiler imports them.
    public interface Range : IEnumerable
    {
        /// <summary>
        /// A cell by 1-based row and column, or a sub-range by address such as "A1:B2" or "A:B".
        /// </summary>
        Range this[object RowIndex, object ColumnIndex = null] { get; }

        dynamic Value { get; set; }

        int Row { get; }

        int Column { get; }

        dynamic Locked { get; set; }

        Font Font { get; }

        dynamic WrapText { get; set; }

        dynamic ColumnWidth { get; set; }

        Range EntireRow { get; }

        dynamic Activate();

        dynamic AutoFit();
    }
}
