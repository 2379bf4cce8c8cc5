using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Extreme {
    /// <summary>
    ///   Looks up localized strings.
    /// </summary>
    internal static class StringsR {

        private static readonly ResourceManager resourceManager =
            new ResourceManager("Extreme.StringsR", Assembly.GetExecutingAssembly());

        /// <summary>
        ///   Returns the localized string with the specified name for the current UI culture.
        /// </summary>
        public static string GetString(string name) {
            return resourceManager.GetString(name, CultureInfo.CurrentUICulture);
        }
    }
}
