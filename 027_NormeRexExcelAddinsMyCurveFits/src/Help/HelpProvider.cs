/*
 * Opens the add-in's CHM help file from the installation folder in an hh.exe process and makes
 * Excel's main window its owner. A single lazily created instance remembers the id of the last
 * process it started, and each ShowHelp first kills that process, if it is still running, before
 * starting another. ShowHelp catches every exception and only logs it. NormalizeHelpId separately
 * builds help-topic strings for the function attributes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ExcelDna.Integration;
using NormeRex.ExcelAddins.MyCurveFits.Registry;

namespace NormeRex.ExcelAddins.MyCurveFits.Help;

    internal class HelpProvider
    {
        /// <summary>
        /// Index that makes SetWindowLong set a top-level window's owner.
        /// </summary>
        private const int GWL_HWNDPARENT = -8;
        private const string HelpProcessName = "hh";
        private const string HelpDocumentPath = @"Help\MyCurveFit Excel Add-In.chm";

        private static readonly Lazy<HelpProvider> LazyInstance = new(() => new HelpProvider());

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern int SetWindowLong(IntPtr hWnd, int index, int newStyle);

        public static HelpProvider Instance => LazyInstance.Value;
        
        /// <summary>
        /// Zero until a help process has started; after that, the id used to find and kill it.
        /// </summary>
        private int LastHelpProcessId { get; set; }
        private string HelpDocumentFullPath { get; }
        private HelpProvider()
        {
            HelpDocumentFullPath = Path.Combine(Settings.InstallationFolder, HelpDocumentPath);
        }

        public void CloseHelpProcessIfExist()
        {
            // Only processes named "hh" are searched, so an id reused by another program is not
            // killed; if none matches, nothing happens.
            var helpProcess = GetHelpProcessById(LastHelpProcessId);
            helpProcess?.Kill();
        }
        
        public void ShowHelp()
        {
            try
            {
                ShowHelpUnsafe();
            }
            catch (Exception e)
            {
                // Failures, including a help process that will not start, are logged at debug
                // level and not rethrown.
                Logger.Write.Debug(
                    $"An error occurred while loading Help \"{HelpDocumentFullPath}\": {e}");
            }
        }

        private void ShowHelpUnsafe()
        {
            if (!File.Exists(HelpDocumentFullPath))
            {
                Logger.Write.Error("Could not show help. Help document by the path " +
                    $"\"{HelpDocumentFullPath}\" is unavailable!");
                return;
            }
                
            CloseHelpProcessIfExist();

            var newHelpProcess = CreateNewHelpProcess();
            if (!HasStarted(newHelpProcess))
            {
                throw new InvalidOperationException("HH.EXE process cannot be started.");
            }

            LastHelpProcessId = newHelpProcess.Id;
            
            // Waits up to 1000 ms for the process to become idle, so that its main window handle
            // exists before the owner is set.
            newHelpProcess.WaitForInputIdle((int)TimeSpan.FromSeconds(1).TotalMilliseconds);
            SetOwnerForHelp(newHelpProcess);
            Logger.Write.Debug("Help loaded. " + HelpDocumentFullPath);
        }
        
        private bool HasStarted(Process newHelpProcess)
        {
            // True only if Start reports a new process and a process named "hh" with that id is
            // still listed afterwards.
            return (newHelpProcess.Start() && IsHelpProcessRunning(newHelpProcess.Id));
        }

        private Process CreateNewHelpProcess()
        {
            var helpProcess = new Process
            {
                StartInfo =
                {
                    FileName = "hh.exe",
                    Arguments = $"ms-its:{HelpDocumentFullPath}",
                    UseShellExecute = false
                },
                EnableRaisingEvents = true
            };
            helpProcess.Exited += HelpProcessOnExited;
            
            return helpProcess;
        }
        
        private Process? GetHelpProcessById(int id)
        {
            var existingProcess = Process.GetProcessesByName(HelpProcessName);
            return existingProcess.FirstOrDefault(x => x.Id.Equals(id));
        }

        private bool IsHelpProcessRunning(int id)
        {
            return GetHelpProcessById(id) != null;
        }

        private void SetOwnerForHelp(Process helpProcess)
        {
            if (helpProcess.MainWindowHandle == IntPtr.Zero || ExcelDnaUtil.WindowHandle == IntPtr.Zero)
            {
                return;
            }
            
            SetWindowLong(helpProcess.MainWindowHandle, GWL_HWNDPARENT, ExcelDnaUtil.WindowHandle.ToInt32());
        }

        private void HelpProcessOnExited(object sender, EventArgs e)
        {
            Logger.Write.Debug($"Help has been closed. Exit code: {((Process)sender)?.ExitCode}");
        }

        public string NormalizeHelpId(string? helpId)
        {
            // For id "12" this gives the CHM path followed by "!12"; null or empty gives "!0".
            return @"Help\MyCurveFit Excel Add-In.chm!" + (string.IsNullOrEmpty(helpId) ? "0" : helpId);
        }
    }
