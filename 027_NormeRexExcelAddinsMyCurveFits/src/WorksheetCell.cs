/*
 * Wraps one interop Range. Every property reads or writes the live cell, and nothing is cached.
 */
using System;
using Microsoft.Office.Interop.Excel;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public class WorksheetCell : IWorksheetCell
    {
        private readonly Range _range;

        /// <summary>
        /// These are 1-based and come from the range's top-left cell.
        /// </summary>
        public int Row => _range.Row;

        public int Column => _range.Column;

        public object Value
        {
            // Value is whatever Excel stores, such as a double for a number or a string for text.
            get => _range.Value;
            set => _range.Value = value;
        }

        public bool Locked
        {
            get => _range.Locked;
            set => _range.Locked = value;
        }

        public bool Bold
        {
            // Unboxes Font.Bold, which Excel returns as an object.
            get => (bool)_range.Font.Bold;
            set => _range.Font.Bold = value;
        }
        public bool Italic
        {
            get => (bool)_range.Font.Italic;
            set => _range.Font.Italic = value;
        }
        public bool WrapText
        {
            get => _range.WrapText;
            set => _range.WrapText = value;
        }

        public WorksheetCell(Range range)
        {
            _range = range ?? throw new ArgumentNullException(nameof(range));
        }
        public void Activate() =>  _range.Activate();
        /// <summary>
        /// Adjusts the height of the whole row, not just this cell.
        /// </summary>
        public void AutoFitRow() => _range.EntireRow.AutoFit();
        
    }
}
