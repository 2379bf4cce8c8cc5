/*
 * Excel-DNA calls AutoOpen when the add-in loads and AutoClose when it unloads, installing and
 * removing the IntelliSense server.
 */
using ExcelDna.Integration;
using ExcelDna.IntelliSense;
using NormeRex.CurveFits;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public class IntelliSenseAddIn : IExcelAddIn
    {
        public void AutoOpen()
        {
            IntelliSenseServer.Install();
        }

        public void AutoClose()
        {
            IntelliSenseServer.Uninstall();
        }
    }
}
