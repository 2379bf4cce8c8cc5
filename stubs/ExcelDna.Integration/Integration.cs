// Stands in for ExcelDna.Integration (Excel-DNA): the add-in interface, function/argument attributes,
// the marker values Excel passes for blank and omitted arguments, and the C API entry point.
using System;

namespace ExcelDna.Integration
{
    /// <summary>Opened and closed by the host together with the add-in.</summary>
    public interface IExcelAddIn
    {
        void AutoOpen();
        void AutoClose();
    }

    /// <summary>Marks a worksheet function and what the function wizard shows for it.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExcelFunctionAttribute : Attribute
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string HelpTopic { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class ExcelArgumentAttribute : Attribute
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>The value of a blank cell.</summary>
    public sealed class ExcelEmpty
    {
        public static readonly ExcelEmpty Value = new ExcelEmpty();

        private ExcelEmpty() { }
    }

    /// <summary>The value of an argument left out of the formula.</summary>
    public sealed class ExcelMissing
    {
        public static readonly ExcelMissing Value = new ExcelMissing();

        private ExcelMissing() { }
    }

    /// <summary>Cell error values (Excel C API codes).</summary>
    public enum ExcelError
    {
        ExcelErrorNA = 42
    }

    /// <summary>A rectangular block of cells on one sheet, 0-based.</summary>
    public class ExcelReference
    {
        public ExcelReference(int rowFirst, int rowLast, int columnFirst, int columnLast)
        {
            RowFirst = rowFirst;
            RowLast = rowLast;
            ColumnFirst = columnFirst;
            ColumnLast = columnLast;
        }

        public int RowFirst { get; }
        public int RowLast { get; }
        public int ColumnFirst { get; }
        public int ColumnLast { get; }
    }

    /// <summary>Thrown when Excel refuses a C API call, or when there is no Excel to call.</summary>
    public class XlCallException : Exception
    {
        public XlCallException(string message) : base(message) { }
    }

    /// <summary>Calls into Excel's C API; the host that loaded the add-in answers them.</summary>
    public static class XlCall
    {
        /// <summary>Returns the ExcelReference of the cells whose formula is being calculated.</summary>
        public const int xlfCaller = 89;

        /// <summary>Returns the full sheet name of a reference, "[Book.xlsx]Sheet".</summary>
        public const int xlSheetNm = 0x4000 | 5;

        /// <summary>The Excel host: function number and arguments in, result out; it throws XlCallException on failure.</summary>
        public static Func<int, object[], object> Host { get; set; }

        public static object Excel(int xlFunction, params object[] parameters)
        {
            if (Host == null)
                throw new XlCallException("No Excel host is running.");
            return Host(xlFunction, parameters);
        }
    }

    public static class ExcelDnaUtil
    {
        /// <summary>Excel's Application COM object, as the host provides it.</summary>
        public static object Application { get; set; }

        /// <summary>Excel's main window.</summary>
        public static IntPtr WindowHandle { get; set; }
    }
}

namespace ExcelDna.Integration.CustomUI
{
    /// <summary>A ribbon the host loads from the XML GetCustomUI returns, binding its callbacks by name.</summary>
    public abstract class ExcelRibbon
    {
        public virtual string GetCustomUI(string RibbonID) => null;

        public virtual void OnBeginShutdown(ref Array custom)
        {
        }
    }

    public interface IRibbonUI
    {
        /// <summary>Asks the host to call the ribbon's get* callbacks again.</summary>
        void Invalidate();
    }

    public interface IRibbonControl
    {
    }
}

namespace ExcelDna.IntelliSense
{
    /// <summary>
    /// Shows the add-in's function and argument descriptions as tips while a formula is typed in
    /// Excel; with no Excel window here there is nothing to show them in.
    /// </summary>
    public static class IntelliSenseServer
    {
        public static void Install()
        {
        }

        public static void Uninstall()
        {
        }
    }
}
