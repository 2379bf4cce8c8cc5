using System.Globalization;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    /// <summary>
    /// Adapts values which may contain special <see cref = "double" /> values
    /// such as NaN or Infinity to values which are fit to be set to a cell
    /// in an excel worksheet.
    /// </summary>
    /// <remarks>
    /// XLW/XLL is based on the COM model for interoperation.
    /// If you directly pass an XLW output as an Excel function result
    /// bad things will happen because the Excel interop layer is expecting
    /// data in one of the formats that Excel uses. The supported Excel data
    /// types are listed in the SDK documentation: 
    /// More information at: http://exceldna.codeplex.com/wikipage?title=DataConversionDetail
    /// </remarks>
    internal static class ExcelDataAdapter
    {
        /// <summary>
        /// Excel cannot hold NaN or infinity in a cell, so those values come back as the current
        /// culture's symbol text. Finite values are returned unchanged as numbers.
        /// </summary>
        public static object AdaptDouble(double value)
        {
            if (double.IsPositiveInfinity(value))
            {
                return NumberFormatInfo.CurrentInfo.PositiveInfinitySymbol;
            }

            if (double.IsNegativeInfinity(value))
            {
                return NumberFormatInfo.CurrentInfo.NegativeInfinitySymbol;
            }

            if (double.IsNaN(value))
            {
                return NumberFormatInfo.CurrentInfo.NaNSymbol;
            }

            // The return type is object because a cell may get either text or a double.
            return value;
        }
    }
}
