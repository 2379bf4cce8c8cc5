// Stands in for the Excel interop types Argon reads (Worksheet, Range): a sheet held in memory, cells 1-based.
using System;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>A named sheet whose used range is a 1-based grid of cell values.</summary>
    public class Worksheet
    {
        public Worksheet(string name, object[,] values)
        {
            Name = name;
            UsedRange = new Range(values ?? new object[0, 0], 0, 0, values?.GetLength(0) ?? 0, values?.GetLength(1) ?? 0);
        }
        public string Name { get; set; }
        public Range UsedRange { get; }
    }

    /// <summary>A block of cells; Cells[row, col] (1-based) is a one-cell range whose Value2 is the cell value.</summary>
    public class Range
    {
        readonly object[,] values;
        readonly int row0, col0, rows, cols;

        internal Range(object[,] values, int row0, int col0, int rows, int cols)
        {
            this.values = values; this.row0 = row0; this.col0 = col0; this.rows = rows; this.cols = cols;
        }

        public Range Cells => this;
        public Range Rows => this;
        public int Count => rows;

        public dynamic this[int row, int column] => new Range(values, row0 + row - 1, col0 + column - 1, 1, 1);

        public dynamic Value2
        {
            get
            {
                if (rows != 1 || cols != 1) return values;
                bool inside = row0 >= 0 && col0 >= 0 && row0 < values.GetLength(0) && col0 < values.GetLength(1);
                return inside ? values[row0, col0] : null;
            }
            set { if (rows == 1 && cols == 1) values[row0, col0] = value; }
        }
    }
}
