/*
 * Maps a connected device type to its display name. Both XPR20 variants share one name, and every
 * other type, such as DISCONNECTED, yields null, which the controller takes as no product on that
 * channel.
 */
using ICC4cPwmSdk.Device;

namespace ICC4cPwmSdk.Services
{
    public class DeviceTypeTranslatorService : IDeviceTypeTranslatorService
    {
        public string GetTranslatedDeviceType(EConnectedDeviceType deviceType)
        {
            switch (deviceType)
            {
                case EConnectedDeviceType.XPR20:
                    return "XPR-20 (ICC-4c/PWM)";
                case EConnectedDeviceType.XPR20_2CH:
                    return "XPR-20 (ICC-4c/PWM)";
                case EConnectedDeviceType.EL1030:
                    return "EL-10-30 (ICC-4c/PWM)";
                default:
                    return null;
            }
        }
    }
}
