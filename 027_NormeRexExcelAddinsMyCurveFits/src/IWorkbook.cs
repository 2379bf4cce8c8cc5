/*
 * Workbook contract that creates or fetches worksheets by name.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    public interface IWorkbook
    {
        string Name { get; }
        IWorksheet CreateSheet(string name);
        IWorksheet GetSheet(string name);
    }
}
