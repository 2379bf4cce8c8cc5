using System.Globalization;
namespace Argon.Utilities
{
    /// <summary>
    /// This class provides simple methods to work with US number formats, without the necessity to instance a NumberFormatInfo object.
    /// </summary>
    public class UsNumberFormat
    {
        /// <summary>
        /// On failure dataValue is 0; a null or empty string returns false.
        /// </summary>
        public static bool TryParse(
            string dataString,
            out double dataValue)
        {
            dataValue = 0.0;

            NumberStyles style = NumberStyles.None;
            // Currency symbols and parentheses are not allowed; with en-US "1,234.5e2" parses to
            // 123450.
            style = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
            // A new en-US culture is built per call, so the current thread culture never affects
            // parsing.
            CultureInfo usCulture = new CultureInfo("en-US");

            return double.TryParse(dataString, style, usCulture.NumberFormat, out dataValue);
        }
    }
}
