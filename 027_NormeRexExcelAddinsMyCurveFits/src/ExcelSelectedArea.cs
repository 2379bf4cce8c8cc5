/*
 * Holds a range's row and column counts and the orientation used to lay out a formula result.
 */
using NormeRex.CurveFits;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    class ExcelSelectedArea
    {
        public int Rows { get; }

        public int Columns { get; }

        public FormulaOrientation Orientation { get; }

        public ExcelSelectedArea(int rows, int columns)
        {
            Rows = rows;
            Columns = columns;
            // Only strictly taller ranges are vertical: 5x1 is vertical, while 1x1 or 3x3 is
            // horizontal.
            Orientation = Columns < Rows
                ? FormulaOrientation.Vertical
                : FormulaOrientation.Horizontal;
        }

        public ExcelSelectedArea(int rows, int columns, FormulaOrientation orientation)
        {
            Rows = rows;
            Columns = columns;
            Orientation = orientation;
        }
    }
}
