using System.Collections.Generic;
using LorsaLix.Dtos;
using BelnoVia.Dto;
using LorsaLix.Device;

namespace BelnoVia.Services
{
    /// <summary>
    /// One firmware update procedure; IUpdateUtilityResolverService picks which one applies.
    /// </summary>
    public interface IUpdateUtility
    {
        /// <summary>
        /// Gets firmware update file path aka OpenFileDialog
        /// </summary>
        /// <returns>Update file path</returns>
        string GetUpdateFilePath();

        /// <summary>
        /// Performs FW update
        /// </summary>
        /// <param name="path">Firmware file path</param>
        /// <param name="id">DeviceId</param>
        /// <param name="device">Selected dfu device</param>
        /// <returns>
        /// .FilePathMissingError - File path is empty string or null reference
        /// .FileNotExistError - File at specified path doesn't exist
        /// .NoDfuDevice - None of connected devices has DFU device id (0483:df11) or tmp devboard
        /// .UpdateSuccess - Update was successful
        /// .UpdateError - Update failed
        /// </returns>
        EUpdateStatus UpdateFirmware(string path, EntityId id = null, DfuDevice device = null);

        /// <summary>
        /// Gets device list from STDfu
        /// </summary>
        /// <returns>STDfu device list</returns>
        IEnumerable<DfuDevice> GetDfuDevices();

        /// <summary>
        /// Checks if specified file exists
        /// </summary>
        /// <param name="path">File path</param>
        /// <returns>true -  file exists
        ///          false - file doesn't exist</returns>
        bool CheckIfFileExists(string path);

        /// <summary>
        /// Gets device from DFU mode
        /// </summary>
        /// <param name="device">Selected dfu device</param>
        /// <returns>True - Operation succeeded
        ///          False - Operation failed</returns>
        bool GetDeviceFromDfuMode(DfuDevice device);

        /// <summary>
        /// Determines if the supported update manager is required for the specified electronic id.
        /// </summary>
        /// <param name="electronicId">The electronic identifier.</param>
        bool IsSupportedRequiredUpdateManager(EntityId electronicId);
        
        /// <summary>
        /// Determines if the supported update manager is required for the specified electronic type.
        /// </summary>
        bool IsSupportedRequiredUpdateManager(string electronicType);

        /// <summary>
        /// Run before UpdateFirmware to put the device into update mode.
        /// </summary>
        bool SwitchDeviceToFwUpdateMode(ISpecificDeviceController controller);
        
        /// <summary>
        /// Run after the update, on the same controller.
        /// </summary>
        bool PostUpdate(ISpecificDeviceController controller);

        /// <summary>
        /// Electronic type names this utility can update.
        /// </summary>
        List<string> GetSupportedElectronic();
    }
}
