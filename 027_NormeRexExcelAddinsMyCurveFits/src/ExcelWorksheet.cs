/*
 * Wraps an Excel interop worksheet behind the IWorksheet abstraction: it forwards visibility, cell
 * locking, selection, deletion, protection and cell lookups to the COM sheet, and it maps between
 * Excel's visibility enum and the add-in's own. Sheet change and before-delete callbacks are
 * turned into the CellsUpdated and BeforeDelete events, with changed cells wrapped as
 * WorksheetCell objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Excel;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    partial class ExcelWorksheet : IWorksheet, IDisposable
    {
        /// <summary>
        /// Underlying COM sheet; every property, indexer and method below forwards to it.
        /// </summary>
        private readonly Worksheet _worksheet;

        public WorksheetVisibility Visibility
        {
            // Both directions go through ConvertVisibility, so a value outside the three known
            // states throws instead of passing through.
            get { return ConvertVisibility(_worksheet.Visible); }
            set { _worksheet.Visible = ConvertVisibility(value); }
        }

        public IWorksheetColumns Columns { get; }
       
        public bool CellsLocked
        {
            // Reads and sets the Locked flag on the whole cell range of the sheet.
            get => _worksheet.Cells.Locked;
            set => _worksheet.Cells.Locked = value;
        }

        public event Action<IEnumerable<IWorksheetCell>> CellsUpdated;

        public event Action BeforeDelete;

        private void WorksheetOnChange(Range target)
        {
            // The Select is lazy, so cells are wrapped only when a subscriber enumerates the
            // sequence.
            var cells = target.EnumerateCells().Select(x => new WorksheetCell(x));

            CellsUpdated?.Invoke(cells);
        }

        private void WorksheetOnBeforeDelete()
        {
            // Subscribers are notified before Dispose runs.
            BeforeDelete?.Invoke();
            this.Dispose();
        }

        public void Select()
        {
            _worksheet.Select();
        }

        public void Delete()
        {
            _worksheet.Delete();
        }

        public void Protect()
        {
            // Called with no arguments, so Excel's default protection options apply.
            _worksheet._Protect();
        }

        public IEnumerable<IWorksheetCell> this[string range] => _worksheet.Range[range].EnumerateCells().Select(x => new WorksheetCell(x));

        /// <summary>
        /// Cells[row, column] addresses one cell, so First returns its single wrapper.
        /// </summary>
        public IWorksheetCell this[int row, int column] => _worksheet.Cells[row, column]
            .EnumerateCells()
            .Select(x => new WorksheetCell(x))
            .First();

        /// <summary>
        /// Maps xlSheetVisible, xlSheetHidden and xlSheetVeryHidden one to one; any other value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private WorksheetVisibility ConvertVisibility(XlSheetVisibility visibility)
        {
            WorksheetVisibility result;
            switch (visibility)
            {
                case XlSheetVisibility.xlSheetVisible:
                    result = WorksheetVisibility.Visible;
                    break;
                case XlSheetVisibility.xlSheetHidden:
                    result = WorksheetVisibility.Hidden;
                    break;
                case XlSheetVisibility.xlSheetVeryHidden:
                    result = WorksheetVisibility.VeryHidden;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return result;
        }

        private XlSheetVisibility ConvertVisibility(WorksheetVisibility visibility)
        {
            XlSheetVisibility result;
            switch (visibility)
            {
                case WorksheetVisibility.Visible:
                    result = XlSheetVisibility.xlSheetVisible;
                    break;
                case WorksheetVisibility.Hidden:
                    result = XlSheetVisibility.xlSheetHidden;
                    break;
                case WorksheetVisibility.VeryHidden:
                    result = XlSheetVisibility.xlSheetVeryHidden;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            return result;
        }
    }
}
