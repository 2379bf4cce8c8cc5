/*
 * Shared format string for fault frequencies: general format, three significant digits.
 */
namespace Argon.Utilities
{
    public class FaultFrequencyHelper
    {
        public static readonly string FaultFrequencyDisplayFormatString = "g3";
    }
}
