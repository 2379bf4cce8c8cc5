/*
 * Two orientation choices; Vertical is listed first, so it is the enum's default value.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    public enum FormulaOrientation
    {
        Vertical,
        Horizontal
    }
}
