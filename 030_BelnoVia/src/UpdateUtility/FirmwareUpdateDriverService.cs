/*
 * Detects and installs the STM32 bootloader DFU driver on Windows. IsDriverInstalled looks in the
 * system folder's DriverStore\FileRepository for a subfolder whose name starts with the driver
 * prefix. InstallDriver runs the bundled batch file elevated, waits for it and then repeats that
 * check to decide its result.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BelnoVia.Services;

namespace BelnoVia.UpdateUtility;

/// <summary>
/// Handles detection and installation of the DFU driver required for firmware updates.
/// </summary>
public class FirmwareUpdateDriverService : IFirmwareUpdateDriverService
{
    private const string DriverStoreFolder = "DriverStore";
    private const string FileRepositoryFolder = "FileRepository";
    private const string StmDriverPrefix = "stm32bootloader";
    /// <summary>
    /// Resolved against the application base directory, whatever the working directory is.
    /// </summary>
    private static readonly string DriverInstallerPath = Path.Combine(AppContext.BaseDirectory, "UpdateUtility\\DFU_Driver\\STM32Bootloader.bat");

    public bool IsDriverInstalled()
    {
        // With a system folder of C:\Windows\System32, this resolves to
        // C:\Windows\System32\DriverStore\FileRepository.
        var repositoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), DriverStoreFolder, FileRepositoryFolder);

        var directoryInfo = new DirectoryInfo(repositoryPath);

        if (directoryInfo.Exists)
        {
            return directoryInfo.GetDirectories().Any(dir => dir.Name.StartsWith(StmDriverPrefix));
        }

        // A missing repository folder counts as the driver not being installed.
        return false;
    }

    public bool InstallDriver()
    {
        try
        {
            // The runas verb takes effect only with UseShellExecute set to true, which is what
            // triggers the elevation prompt.
            var process = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    WindowStyle = ProcessWindowStyle.Normal,
                    FileName = DriverInstallerPath,
                    UseShellExecute = true,
                    Verb = "runas"
                }
            };

            process.Start();
            // Blocks the caller until the batch file exits.
            process.WaitForExit();
        }
        catch
        {
            // Any failure to start, including a declined elevation prompt, reports false.
            return false;
        }

        // Success is judged by the driver store contents, not by the process exit code.
        return IsDriverInstalled();
    }
}
