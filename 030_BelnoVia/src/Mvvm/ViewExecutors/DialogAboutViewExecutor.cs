using System.Diagnostics;
using System.Windows;
using Localization = BelnoVia.Resources.Localization.Localization;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using BelnoVia.Services;
using LorsaLix.Dtos;
using Unity;

namespace BelnoVia.Mvvm.ViewExecutors;

public class DialogAboutViewExecutor : AbstractNotificationEnabledViewExecutor<IDialogAboutSelector, DialogAboutModel, ReduxState>, IDialogAboutViewExecutor
{
    private IAssemblyInfoManager _assemblyInfoManager;

    [Dependency]
    public IAssemblyInfoManager AssemblyInfoManager
    {
        set => _assemblyInfoManager = value;
    }

    public string GetProductName()
    {
        return _assemblyInfoManager.GetProductName();
    }

    public string GetVersion()
    {
        return _assemblyInfoManager.GetFormatedVersion();
    }

    public string GetReleaseDate()
    {
        return _assemblyInfoManager.GetAssemblyDate();
    }

    public string GetTrademark()
    {
        return _assemblyInfoManager.GetTrademark();
    }

    public string GetCompanyName()
    {
        return _assemblyInfoManager.GetCompanyName();
    }

    public void GoToWebsite(string url)
    {
        // UseShellExecute must be true for a URL to open in the default handler; with it false,
        // Process.Start would try to run the URL as an executable.
        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
    }

    public void GoToEmailClient(string emailAddress)
    {
        // The mailto: prefix makes the shell open the default mail client addressed to
        // emailAddress.
        Process.Start(new ProcessStartInfo("mailto:" + emailAddress) { UseShellExecute = true });
    }

    public void CopyVersionToClipBoard(string version)
    {
        // WPF Clipboard.SetText throws on a null string, so a null version never reaches the
        // notification.
        Clipboard.SetText(version);
        ShowNotification(Localization.CopiedToClipboard, ENotificationType.Success, 5000);
    }

    public string GetCopyright()
    {
        return _assemblyInfoManager.GetCopyright();
    }

    protected override object? GetRelatedTreeParts(ReduxState state)
    {
        // Returns null, so no part of the state tree is named for this dialog.
        return null;
    }
}
