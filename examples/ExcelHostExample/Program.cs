using System;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml.Linq;
using ExcelDna.Integration;
using ExcelDna.Integration.CustomUI;
using Microsoft.Office.Interop.Excel;
using NormeRex.ExcelAddins.MyCurveFits;

namespace ExcelHostExample
{
    /// <summary>
    /// Does what Excel and Excel-DNA do for the add-in, and no more: opens it, loads its ribbon and
    /// calculates two of its worksheet functions on a small range. No licence is found, so the
    /// functions answer "Invalid License.".
    /// </summary>
    static class Program
    {
        static void Main()
        {
            // Excel with no workbook open; the formula being calculated sits in one cell of Sheet1.
            ExcelDnaUtil.Application = new ExcelApplication().GetTransparentProxy();
            XlCall.Host = (function, args) =>
                function == XlCall.xlfCaller ? new ExcelReference(0, 0, 0, 0)
                : function == XlCall.xlSheetNm ? "[Book1.xlsx]Sheet1"
                : function == 614 ? (object) true
                : throw new XlCallException($"Function {function} is not supported.");

            // Excel-DNA opens the add-in's IExcelAddIn when it loads the add-in.
            IExcelAddIn addIn = new IntelliSenseAddIn();
            addIn.AutoOpen();
            Console.WriteLine($"AutoOpen: {addIn.GetType().Name} opened");

            // Office reads the ribbon's XML, calls its onLoad and then its getVisible callbacks, by name.
            var ribbon = new MyCurveFitRibbon();
            var ui = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Excel.Workbook")).Root;
            typeof(MyCurveFitRibbon).GetMethod((string) ui.Attribute("onLoad")).Invoke(ribbon, new object[] { new RibbonUI() });
            foreach (var tab in ui.Descendants().Where(e => e.Name.LocalName == "tab"))
                Console.WriteLine($"Ribbon tab '{tab.Attribute("label")?.Value}': " + string.Join(", ",
                    tab.Descendants().Where(e => e.Attribute("getVisible") != null).Select(e =>
                        $"{e.Attribute("id").Value} {(Visible(ribbon, e) ? "shown" : "hidden")}")));

            // A 4PL series in A1:B8, as Excel hands ranges to worksheet functions.
            double[] xs = { 0.5, 1, 2, 4, 8, 16, 32, 64 };
            object[,] x = new object[xs.Length, 1], y = new object[xs.Length, 1];
            for (int i = 0; i < xs.Length; i++)
            {
                x[i, 0] = xs[i];
                y[i, 0] = 2.5 + (0.1 - 2.5) / (1 + Math.Pow(xs[i] / 12, 1.8));
            }
            object missing = ExcelMissing.Value;
            Console.WriteLine("=FourPL(A1:A8, B1:B8) answers: \"" + MyCurveFitFunctions.FourPL(x, y, missing, missing, missing) + "\"");
            Console.WriteLine("=FourPLCalcY({0.1; 1.8; 12; 2.5}, 20) answers: \""
                + MyCurveFitFunctions.FourPLCalcY(new object[,] { { 0.1 }, { 1.8 }, { 12.0 }, { 2.5 } }, 20.0) + "\"");

            ribbon.Dispose();
            addIn.AutoClose();
        }

        static bool Visible(MyCurveFitRibbon ribbon, XElement control) =>
            (bool) typeof(MyCurveFitRibbon).GetMethod(control.Attribute("getVisible").Value).Invoke(ribbon, new object[] { null });

        class RibbonUI : IRibbonUI
        {
            public void Invalidate()
            {
            }
        }

        /// <summary>
        /// Excel's Application with no workbook open: every property reads null, events are accepted.
        /// A proxy, because the add-in's Excel interfaces are embedded interop types, which no class can implement.
        /// </summary>
        class ExcelApplication : RealProxy
        {
            public ExcelApplication() : base(typeof(Application))
            {
            }

            public override IMessage Invoke(IMessage msg) => new ReturnMessage(null, null, 0, null, (IMethodCallMessage) msg);
        }
    }
}
