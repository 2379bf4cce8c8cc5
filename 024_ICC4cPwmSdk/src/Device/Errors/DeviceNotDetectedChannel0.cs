/*
 * Constant error state of Notification severity with code 0x400 (bit 10);
 * DeviceWasNotDetectedChannel0 takes the next bit, 0x800.
 */
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device.Errors
{
    public class DeviceNotDetectedChannel0 : IDeviceErrorState
    {
        public EDeviceErrorType ErrorType
        {
            get { return EDeviceErrorType.Notification; }
        }

        public int Code
        {
            get { return 0x400; }
        }
    }
}
