/*
 * Constant error state of Notification severity with code 0x1000 (bit 12), two bits above
 * DeviceNotDetectedChannel0.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DeviceNotDetectedChannel1 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Notification; }
        }

        public int Code
        {
            get { return 0x1000; }
        }
    }
}
