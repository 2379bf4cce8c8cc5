/*
 * Column contract with a settable integer width.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    public interface IWorksheetColumn
    {
        int Width { get; set; }
    }
}
