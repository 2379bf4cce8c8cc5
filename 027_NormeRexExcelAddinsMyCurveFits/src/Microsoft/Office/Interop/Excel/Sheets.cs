namespace Microsoft.Office.Interop.Excel
{
    using System.Collections;

    // Rest of the embedded Excel interop set, with only the members the add-in uses (written from
    // its callers; the GUIDs and DispIds the compiler copies from the Excel type library are not
    // reproduced here). VARIANT members are dynamic, as the compiler imports them.
    public interface Sheets : IEnumerable
    {
        int Count { get; }

        /// <summary>
        /// Index is a 1-based position or a sheet name.
        /// </summary>
        dynamic this[object Index] { get; }

        dynamic Add(object Before = null, object After = null, object Count = null, object Type = null);
    }
}
