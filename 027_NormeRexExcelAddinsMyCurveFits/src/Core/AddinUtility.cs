/*
 * Returns the executing assembly's version number as a string, typed as object.
 */
using System.Reflection;

namespace NormeRex.ExcelAddins.MyCurveFits.Core
{
    internal static class AddinUtility
    {
        public static object GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
