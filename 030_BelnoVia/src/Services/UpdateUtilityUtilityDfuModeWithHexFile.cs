/*
 * Flashes firmware over USB DFU by launching the bundled STM32_Programmer_CLI.exe with different
 * arguments for listing devices, flashing a .hex file and writing the BOOT_ADD0 option byte.
 * UpdateFirmware checks the path, takes the device passed in or else the last one listed, runs the
 * flash process and then the option-byte process, and reports success only when the flash exit
 * code is 0. Device listing reads the CLI's standard output by position: six skipped lines, a
 * count line, then eight lines per device. Mode switches and the supported-type check rely on an
 * injected product manager and a fixed list of type strings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using BelnoVia.Dto;
using EvmeVo.Services;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Unity;

namespace BelnoVia.Services
{
    public class UpdateUtilityUtilityDfuModeWithHexFile : IUpdateUtility
    {
        /// <summary>
        /// Set by Unity through the [Dependency] property and null until then; only
        /// GetDevicePortFromId reads it.
        /// </summary>
        private IProductManager _productManager;
        [Dependency]
        public IProductManager ProductManager
        {
            set => _productManager = value;
        }
        public string GetUpdateFilePath()
        {
            OpenFileDialog _firmwareFileSelector = new OpenFileDialog
            {
                DefaultExt = ".hex",
                Filter = "Firmware-files (.hex)|*.hex",
                CheckPathExists = true
            };
            var result = _firmwareFileSelector.ShowDialog();
            // ShowDialog returns bool?, so both cancel (false) and null give a null path, which
            // UpdateFirmware reports as FilePathMissingError.
            if (result == true)
                return _firmwareFileSelector.FileName;
            else
                return null;
        }
        public EUpdateStatus UpdateFirmware(String path, EntityId id = null, DfuDevice device = null)
        {
            if (string.IsNullOrEmpty(path))
                return EUpdateStatus.FilePathMissingError;
            // CheckIfFileExists also requires the extension to equal ".hex" exactly, so "fw.HEX"
            // yields FileNotExistError.
            if (!CheckIfFileExists(path))
                return EUpdateStatus.FileNotExistError;

            // A device from the caller skips the one-second wait and the CLI listing.
            device ??= GetDeviceInDfu();
            if (device == null)
                return EUpdateStatus.NoDfuDevice;

            var exitCode = UpdateFirmwareProcess(path, device);
            // Runs whatever the flash result was, and its bool is ignored, so the returned status
            // depends only on the flash exit code.
            GetDeviceFromDfuMode(device);
            return AnalyzeExitCode(exitCode);
        }
        private int UpdateFirmwareProcess(String path, DfuDevice device)
        {
            Process p = InitializeUpdateProcess(path, device);
            try
            {
                p.Start();
                p.WaitForExit();
                return p.ExitCode;
            }
            catch
            {
                // A failure to start or wait, such as a missing executable, becomes -1, which
                // AnalyzeExitCode reports as UpdateError.
                return -1;
            }

        }
        private EUpdateStatus AnalyzeExitCode(int exitCode)
        {
            return exitCode == 0 ? EUpdateStatus.UpdateSuccess : EUpdateStatus.UpdateError;
        }

        private Process InitializeUpdateProcess(String path, DfuDevice device)
        {
            Process p = new Process { StartInfo = GetDfuSeDemoCommandProcessStartInfo(EUpdateOperations.UpdateFirmware, false, device, path) };
            return p;
        }
        private DfuDevice GetDeviceInDfu()
        {
            Thread.Sleep(1000);
            // When several devices are listed, the last one in the CLI output is chosen; none
            // gives null and so NoDfuDevice.
            return GetDfuDevices().LastOrDefault();
        }


        public bool GetDeviceFromDfuMode(DfuDevice device)
        {
            Process p = InitializeGetFromDfuProcess(device);
            try
            {
                p.Start();
                p.WaitForExit();
            }
            catch
            {
                return false;
            }
            // Returns true after a one-second pause even when the CLI exits non-zero; only an
            // exception from Start or WaitForExit gives false.
            Thread.Sleep(1000);
            return true;
        }


        /// <summary>
        /// Matched with List.Contains, so type strings must match exactly, including case.
        /// </summary>
        private readonly List<string> _supportedElectronics = new List<string> { "MR-E-2", "ICC-4C" , "XPR-Driver" };

        public List<string> GetSupportedElectronic() => _supportedElectronics;

        public bool IsSupportedRequiredUpdateManager(string electronicType)
        {
            return _supportedElectronics.Contains(electronicType);
        }

        public bool SwitchDeviceToFwUpdateMode(ISpecificDeviceController controller)
        {
            // The controller must implement ISpecificKummenbergDeviceController, or the cast throws
            // InvalidCastException.
            return ((ISpecificKummenbergDeviceController)controller).GoToDfuMode();
        }
        public bool PostUpdate(ISpecificDeviceController controller)
        {
            return ((ISpecificKummenbergDeviceController)controller).ChangeModeToPro();
        }

        public bool IsSupportedRequiredUpdateManager(EntityId electronicId)
        {
            var device = GetDevicePortFromId(electronicId);
            // SingleOrDefault throws when several electronics share the id, and no match leaves
            // device null, so the property access throws.
            return _supportedElectronics.Contains(device.Properties.Type.Type);
        }

        private EvmeVo.Dtos.ElectronicItemState GetDevicePortFromId(EntityId electronicId)
        {
            return _productManager.GetAllElectronics().SingleOrDefault(electronic => Equals(electronic.Id, electronicId));
        }
        private Process InitializeGetFromDfuProcess(DfuDevice device)
        {
            Process p = new Process { StartInfo = GetDfuSeDemoCommandProcessStartInfo(EUpdateOperations.GetBackFromDfu, false, device) };
            return p;
        }

        public IEnumerable<DfuDevice> GetDfuDevices()
        {
            StreamReader streamReader = GetDfuDemoDevicesStreamReader();
            if (streamReader == null)
                yield break;
            // As an iterator, this method starts the CLI only when enumerated, and each new
            // enumeration starts it again.
            int numberOfDevices = GetNumberOfDfuDevices(streamReader);
            if (numberOfDevices == 0)
                yield break;

            for (int i = 0; i < numberOfDevices; i++)
                yield return ParseDeviceLine(streamReader);
        }

        private static int GetNumberOfDfuDevices(StreamReader streamReader)
        {
            SkipFirstLines(streamReader);
            string line = streamReader.ReadLine();
            if (line == null)
                return 0;
            if (line.Contains("No STM32 device in DFU mode connected"))
                return 0;
            // The count is the tenth space-separated token; a non-numeric token gives 0, and fewer
            // than ten tokens throws IndexOutOfRangeException.
            return !int.TryParse(line.Split(' ')[9], out int numberOfDevices) ? 0 : numberOfDevices;
        }

        private static void SkipFirstLines(StreamReader streamReader)
        {
            for (int i = 0; i < 4 + 2; i++)
                streamReader.ReadLine();
        }

        public bool CheckIfFileExists(String path) => !string.IsNullOrEmpty(path) && File.Exists(path) && Path.GetExtension(path).Equals(".hex");

        private StreamReader GetDfuDemoDevicesStreamReader()
        {
            Process p = new Process { StartInfo = GetDfuSeDemoCommandProcessStartInfo(EUpdateOperations.GetDfuDevices, true) };
            try
            {
                p.Start();
                StreamReader outputStream = p.StandardOutput;
                p.WaitForExit();
                // Output is redirected for listing, so the reader still holds the buffered text
                // after exit; a non-zero exit code yields null and thus no devices.
                return p.ExitCode == 0 ? outputStream : null;
            }
            catch
            {
                return null;
            }

        }



        /// <summary>
        /// Redirection is enabled only for listing, which is the one operation whose output is
        /// parsed.
        /// </summary>
        private ProcessStartInfo GetDfuSeDemoCommandProcessStartInfo(EUpdateOperations updateOperation, bool redirectInOut, DfuDevice device = null, string filePath = null) => new ProcessStartInfo
        {
            UseShellExecute = false,
            RedirectStandardOutput = redirectInOut,
            RedirectStandardInput = redirectInOut,
            CreateNoWindow = true,
            Arguments = GetCommandArguments(updateOperation, filePath, device),
            WindowStyle = ProcessWindowStyle.Hidden,
            FileName = Path.Combine(AppContext.BaseDirectory, @"UpdateUtility/bin/STM32_Programmer_CLI.exe")
        };

        private string GetCommandArguments(EUpdateOperations updateOperation, string filePath, DfuDevice device)
        {
            switch (updateOperation)
            {
                case EUpdateOperations.GetDfuDevices:
                    return " -l usb";
                case EUpdateOperations.UpdateFirmware:
                    // For device Id "X" and path C:\fw.hex this gives " -c port=X  -d
                    // \"C:\fw.hex\""; the quotes keep paths with spaces as one argument, and a
                    // null device throws here.
                    return " -c port=" + device.Id + "  -d \"" + filePath + "\"";
                case EUpdateOperations.GetBackFromDfu:
                    return " -c port=" + device.Id + " -ob BOOT_ADD0=0x80";
                default:
                    throw new ArgumentOutOfRangeException(nameof(updateOperation), updateOperation, null);
            }
        }

        /// <summary>
        /// Consumes exactly eight lines per device, so GetDfuDevices stays aligned for the next
        /// block; the path comes from the second line and the name from the fifth, each as the
        /// trimmed text after the first colon, and a null line gives a null value.
        /// </summary>
        private DfuDevice ParseDeviceLine(StreamReader streamReader)
        {
            streamReader.ReadLine();
            var path = streamReader.ReadLine()?.Split(':')[1].Trim();
            streamReader.ReadLine();
            streamReader.ReadLine();
            var deviceName = streamReader.ReadLine()?.Split(':')[1].Trim();
            streamReader.ReadLine();
            streamReader.ReadLine();
            streamReader.ReadLine();
            return new DfuDevice(path, deviceName);
        }


    }
}
