/*
 * Single cell contract carrying its position, value, lock and text formatting flags, plus cell
 * activation and row auto-fit.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    public interface IWorksheetCell
    {
        int Row { get; }
        int Column { get; }
        object Value { get; set; }
        bool Locked { get; set; }
        bool Bold { get; set; }
        bool Italic { get; set; }
        bool WrapText { get; set; }

        void Activate();
        void AutoFitRow();
    }
}
