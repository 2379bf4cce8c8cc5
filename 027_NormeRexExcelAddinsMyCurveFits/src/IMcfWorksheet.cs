/*
 * Sheet lifecycle contract with availability and visibility flags; Dispose is declared directly
 * rather than inherited from IDisposable.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    public interface IMcfWorksheet
    {
        bool IsSheetAvailable { get; }
        bool IsSheetVisible { get; }

        void Initialize();

        void Create();
        void Delete();
        void Show();
        void Hide();
        void Dispose();
    }
}
