/*
 * Backs the release-notes dialog: it gives the view a web address for earlier versions and opens
 * that same address in the system's default browser.
 */
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using System.Diagnostics;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public class DialogReleaseNotesViewExecutor : AbstractNotificationEnabledViewExecutor<IDialogReleaseNotesSelector, DialogReleaseNotesModel, ReduxState>, IDialogReleaseNotesViewExecutor
    {
        public string ShowWebSiteLink()
        {
            return "https://www.vendor.example/previous-versions";
        }

        public void GoToWebSite()
        {
            // UseShellExecute lets the shell open the address as a URL; this string must match the
            // one returned above.
            Process.Start(new ProcessStartInfo("https://www.vendor.example/previous-versions") { UseShellExecute = true });
        }

        protected override object GetRelatedTreeParts(ReduxState state)
        {
            return null;
        }
    }
}
