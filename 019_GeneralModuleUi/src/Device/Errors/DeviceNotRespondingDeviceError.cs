/*
 * A device-not-responding error that adds a localized message, read from the resources on each
 * access.
 */
using GeneralModuleCore.Device.Errors;
using LorsaLix.Dtos;
using GeneralModuleUi.Resources;

namespace GeneralModuleUi.Device.Errors
{
    public class DeviceNotRespondingDeviceError : DeviceNotResponding, IDeviceError
    {
        public string ErrorMessage => Localization.DeviceError_DeviceNotResponding;
    }
}
