using System.Threading;
using Localization = BelnoVia.Resources.Localization.Localization;

namespace BelnoVia.Utils
{
    /// <summary>
    /// Names and ids of new dashboards and the shown names of widgets.
    /// </summary>
    public static class NamingUtils
    {
        private static long _lastDashboardId;
        private static long _lastDashboardNumber = 1;

        public static long GetNewDashboardId()
        {
            return Interlocked.Increment(ref _lastDashboardId);
        }

        /// <summary>
        /// The first dashboard is the one made at start; new ones are numbered from 2 on.
        /// </summary>
        public static string GetNewDashboardName()
        {
            return $"{Localization.Dashboard} {Interlocked.Increment(ref _lastDashboardNumber)}";
        }

        public static string GetDashboardCopyName(string dashboardName)
        {
            return $"{dashboardName} ({Localization.Copy})";
        }

        /// <summary>
        /// A widget shows its system's label and the name of the electronic or product it runs on.
        /// </summary>
        public static string GetWidgetName(string originalLabel, string newName)
        {
            return string.IsNullOrEmpty(newName) ? originalLabel : $"{originalLabel} - {newName}";
        }
    }
}
