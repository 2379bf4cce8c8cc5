/*
 * Adds a localized ErrorMessage to the SDK's MirrorWasOverheated error so it can serve as an
 * IDeviceError.
 */
using MrE2ModuleSdk.Device.Errors;
using MrE2Module.Resources.Localization;
using LorsaLix.Dtos;

namespace MrE2Module.Device.Errors
{
    public class MirrorWasOverheatedDeviceError : MirrorWasOverheated, IDeviceError
    {
        public string ErrorMessage => Localization.DeviceError_MirrorWasOverheated;
    }
}
