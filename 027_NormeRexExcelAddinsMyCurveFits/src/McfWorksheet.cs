/*
 * Base wrapper that tracks one named sheet in a workbook. SetSheet is the only place the tracked
 * sheet changes: it unhooks and disposes the previous sheet's CellsUpdated and BeforeDelete
 * handlers before hooking the new one. Initialize attaches to an existing sheet, Create makes a
 * new one, and Dispose or a delete event detaches.
 */
using System;
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public class McfWorksheet : IDisposable, IMcfWorksheet
    {
        private readonly string _sheetName;
        protected readonly IWorkbook Workbook;

        protected IWorksheet Worksheet;

        public bool IsSheetAvailable => Worksheet != null;

        /// <summary>
        /// Requires an attached sheet; Show and Hide have the same precondition.
        /// </summary>
        public bool IsSheetVisible => Worksheet.Visibility == WorksheetVisibility.Visible;

        protected McfWorksheet(IWorkbook workbook, string sheetName)
        {
            Workbook = workbook ?? throw new ArgumentNullException(nameof(workbook));
            _sheetName = sheetName ?? throw new ArgumentNullException(nameof(sheetName));
        }

        protected virtual void OnChange(IEnumerable<IWorksheetCell> updatedCells)
        {
        }

        protected virtual void OnDelete()
        {
            SetSheet(null);
        }

        public virtual void Initialize()
        {
            IWorksheet customErrorsSheet = GetCustomErrorsWorksheet();

            if (customErrorsSheet == null)
            {
                return;
            }

            SetSheet(customErrorsSheet);
        }

        public virtual void Create()
        {
            IWorksheet customErrorsSheet = Workbook.CreateSheet(_sheetName);

            SetSheet(customErrorsSheet);
        }

        public void Delete()
        {
            Worksheet?.Delete();
        }

        public void Show()
        {
            Worksheet.Visibility = WorksheetVisibility.Visible;
        }

        public void Hide()
        {
            Worksheet.Visibility = WorksheetVisibility.Hidden;
        }

        /// <summary>
        /// The old handlers are removed before the swap, so events are never routed twice or kept
        /// from a sheet that is no longer tracked. Passing null simply detaches.
        /// </summary>
        protected void SetSheet(IWorksheet sheet)
        {
            if (Worksheet != null)
            {
                Worksheet.CellsUpdated -= OnChange;
                Worksheet.BeforeDelete -= OnDelete;
                Worksheet.Dispose();
            }

            Worksheet = sheet;

            if (Worksheet != null)
            {
                Worksheet.CellsUpdated += OnChange;
                Worksheet.BeforeDelete += OnDelete;
            }
        }

        /// <summary>
        /// Looks the sheet up by name, which is how Initialize finds a sheet left in the workbook
        /// from an earlier session.
        /// </summary>
        protected IWorksheet GetCustomErrorsWorksheet() => Workbook.GetSheet(_sheetName);
        public void Dispose() => SetSheet(null);
    }
}
