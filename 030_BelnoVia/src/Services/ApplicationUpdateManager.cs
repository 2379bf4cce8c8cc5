using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BelnoVia.Resources.Localization;
using BelnoVia.Services.Update;
using LorsaLix.Services;
using Unity;

namespace BelnoVia.Services;

public class ApplicationUpdateManager : IApplicationUpdateManager
{
    public const string DownloadFileName = "Instalation.zip";
    public const string UnzipedFileFolder = "Unziped/";
    public static string DownloadFolderFullPath =
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
        "/Velrolio/Velrolio Cockpit/Update/";
    private static readonly ILogger Logger = JalvinixLoggingFactory.CreateLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Unity fills this by property injection, and CheckForUpdate reads it before its try block to
    /// get the running version.
    /// </summary>
    [Dependency]
    public IAssemblyInfoManager AssemblyInfoManager { private get; set; }

    public void CheckForUpdate()
    {
        // Runs on a thread-pool task, so the caller returns at once; failures inside the try are
        // logged, not thrown back.
        Task.Run(() =>
        {
            var currentAssemblyVersion = AssemblyInfoManager.GetProjectsAssemblyVersion();
            try
            {
                using WebClient client = new WebClient();
                // Clears any earlier download on every check, even when no update is found; the
                // folder is recreated only after the user agrees.
                if (Directory.Exists(DownloadFolderFullPath))
                {
                    Directory.Delete(DownloadFolderFullPath, true);
                }
                InitializeClient(client);
                // Keeps the first line of the page that mentions the product; carriage returns
                // become spaces so the newline split leaves none behind.
                var pageText = client
                    .DownloadString("https://www.velrolio.example/software-center")
                    .Replace('\r', ' ')
                    .Split('\n')
                    .FirstOrDefault(line => line.Contains("Velrolio Cockpit"));
                if (pageText != null)
                {
                    // The offset 6 is the length of href=", so the slice starts at the link text
                    // and is then cut at the closing quote.
                    var downloadLink = pageText[(pageText.IndexOf("href=\"", StringComparison.Ordinal) + 6)..];
                    downloadLink = downloadLink[..downloadLink.IndexOf('"')];
                    // The offset 17 is the length of Velrolio_Cockpit_, so a link ending
                    // Velrolio_Cockpit_1.4.2.zip yields 1.4.2; a bad version string throws and is
                    // logged.
                    var parsingLinkStart = downloadLink.IndexOf("Velrolio_Cockpit_", StringComparison.Ordinal) + 17;
                    var parsingLinkEnd = downloadLink.IndexOf(".zip", StringComparison.Ordinal);
                    var newVersion = new Version(downloadLink[parsingLinkStart..parsingLinkEnd]);

                    if (newVersion.CompareTo(currentAssemblyVersion) > 0)
                    {
                        if (System.Windows.MessageBox.Show(
                                $"{currentAssemblyVersion.Major}.{currentAssemblyVersion.Minor}.{currentAssemblyVersion.Build} → {newVersion}{Environment.NewLine}{Environment.NewLine}{Localization.UpdateApplicationMessage}",
                                Localization.UpdateApplicationTitle,
                                System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                        {
                            Directory.CreateDirectory(DownloadFolderFullPath);
                            // The progress window must be built on the UI thread; Invoke blocks
                            // this task until the dialog closes.
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                var updateWindow = new UpdateProgressWindow(downloadLink);
                                updateWindow.ShowDialog();
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Exception in {Component}. Message: {Message}", GetType().Name, e.Message);
            }
        });
    }

    private static void InitializeClient(WebClient client)
    {
        // Headers are added to each new client before its single request.
        client.Headers.Add("Accept-Language", " en-US");
        client.Headers.Add("Accept", " text/html, application/xhtml+xml, */*");
        client.Headers.Add("User-Agent", "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Trident/5.0)");
    }
}
