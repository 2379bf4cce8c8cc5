/*
 * Constant error state of Notification severity with code 0x4000 (bit 14);
 * DeviceWasNotDetectedChannel2 uses 0x8000.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DeviceNotDetectedChannel2 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Notification; }
        }

        public int Code
        {
            get { return 0x4000; }
        }
    }
}
