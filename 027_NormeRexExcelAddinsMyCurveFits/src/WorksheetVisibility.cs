/*
 * Three sheet visibility levels; Visible is listed first, so it is the enum's default value.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    public enum WorksheetVisibility
    {
        Visible,
        Hidden,
        VeryHidden
    }
}
