/*
 * Two static classes each own a ResourceManager over the "Extreme.GC" resources of this assembly
 * and return the entry for a key in the current UI culture.
 */
namespace Extreme {
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Looks up localized strings.
    /// </summary>
    internal static class ResourceStrings {
        private static readonly ResourceManager resourceManager = new ResourceManager("Extreme.GC", typeof(ResourceStrings).Assembly);

        /// <summary>
        /// The culture is read on every call, so changing CurrentUICulture affects later lookups. A
        /// key that is not in the resources gives null.
        /// </summary>
        public static string GetString(string key) {
            return resourceManager.GetString(key, CultureInfo.CurrentUICulture);
        }
    }

    /// <summary>
    /// Looks up localized strings.
    /// </summary>
    internal static class LocalizedStrings {
        private static ResourceManager resourceManager = new ResourceManager("Extreme.GC", typeof(LocalizedStrings).Assembly);

        public static string GetString(string key) {
            return resourceManager.GetString(key, CultureInfo.CurrentUICulture);
        }
    }
}
