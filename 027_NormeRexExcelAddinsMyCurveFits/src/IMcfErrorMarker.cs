/*
 * Contract for adding, removing and detecting a mark on error strings.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    public interface IMcfErrorMarker
    {
        bool IsMarked(string error);
        string AddMark(string error);
        string RemoveMark(string error);
    }
}
