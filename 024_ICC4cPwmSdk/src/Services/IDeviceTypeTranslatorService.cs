/*
 * Turns an EConnectedDeviceType value into a display string for the connected device.
 */
using ICC4cPwmSdk.Device;

namespace ICC4cPwmSdk.Services
{
    public interface IDeviceTypeTranslatorService
    {
        string GetTranslatedDeviceType(EConnectedDeviceType deviceType);
    }
}
