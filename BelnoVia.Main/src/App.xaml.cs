using System.Windows;
using BelnoVia.Services;

namespace BelnoVia.Main
{
    /// <summary>
    /// Hooks the crash report, runs the host's start-up (which shows the main window and the splash
    /// screen) and cleans the connected devices up on exit or after a crash.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var crashReportManager = new CrashReportManager();
            crashReportManager.InitializeListeners();

            var applicationLoader = new ApplicationLoader();
            applicationLoader.Load();

            var exitCleanUpManager = applicationLoader.CreateExitCleanUpManager();
            crashReportManager.RegisterExitCleanUp(exitCleanUpManager.CleanUpDevices);
            Exit += exitCleanUpManager.OnApplicationExitCleanUp;
        }
    }
}
