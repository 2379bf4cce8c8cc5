/*
 * Declares the release-notes dialog's single action, which opens a web page.
 */
using BelnoVia.Mvvm.Models;
using GeneralModuleUi.Mvvm.Platform;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface IDialogReleaseNotesViewExecutor : IViewExecutor<DialogReleaseNotesModel>
    {
        /// <summary>
        /// Navigates to SuperLink
        /// </summary>
        void GoToWebSite();
    }
}
