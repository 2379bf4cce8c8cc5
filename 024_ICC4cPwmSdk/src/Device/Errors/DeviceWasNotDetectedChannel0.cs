/*
 * Constant error state of Notification severity with code 0x800 (bit 11), one bit above
 * DeviceNotDetectedChannel0's 0x400.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DeviceWasNotDetectedChannel0 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Notification; }
        }

        public int Code
        {
            get { return 0x800; }
        }
    }
}
