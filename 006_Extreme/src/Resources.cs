/*
 * Loads localized message strings from the resource set "Extreme.Messages" in this assembly; one
 * ResourceManager serves every lookup, and names are resolved for the current UI culture.
 */
#region Using directives

using System.Text;
using System.Resources;
using System.Reflection;
using System.Globalization;

#endregion

namespace Extreme
{
    internal static class Resources
    {
        static ResourceManager rm;
        
        static Resources()
        {
            rm = new ResourceManager("Extreme.Messages", Assembly.GetExecutingAssembly());
        }

        public static string GetString(string name)
        {
            return rm.GetString(name, CultureInfo.CurrentUICulture);
        }

    }
}
