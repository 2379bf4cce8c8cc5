/*
 * Disposable worksheet contract covering visibility, columns, cell locking and protection, cell
 * update and pre-delete events, and cell access either by range text or by row and column.
 */
using System;
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public interface IWorksheet : IDisposable
    {
        WorksheetVisibility Visibility { get; set; }
        IWorksheetColumns Columns { get; }
        bool CellsLocked { get; set; }
        event Action<IEnumerable<IWorksheetCell>> CellsUpdated;
        event Action BeforeDelete;

        void Select();
        void Delete();
        void Protect();
        IEnumerable<IWorksheetCell> this[string range] { get; }
        IWorksheetCell this[int row, int column] { get; }
    }
}
