/*
 * Declares the about dialog's getters, each returning a display string. It also declares actions
 * for opening a web page or mail client and for copying the version text.
 */
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface IDialogAboutViewExecutor : IViewExecutor<DialogAboutModel>
    {
        string GetProductName();
        string GetVersion();
        string GetReleaseDate();
        string GetTrademark();
        string GetCopyright();
        string GetCompanyName();

        void GoToWebsite(string emailAddress);

        void GoToEmailClient(string webpage);

        void CopyVersionToClipBoard(string version);
    }
}
